/*
 * Exercises the rule-based rewriter against literal and downloaded JSON. TestSuite is a
 * MonoBehaviour harness: its Awake turns assertion failures into exceptions and calls Setup, and
 * its Start runs each Action from Tests in turn. RewriterTests supplies three rulesets: a minimal
 * one, one that maps institution, location, stop and media JSON onto Node models, and one that
 * rewrites finished downloads keyed by Reference names. The download tests chain callbacks so that
 * each stage runs when its data arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using ValroLin.Internals;
using SimpleJSON;
using System;
using System.Linq;

namespace ValroLin.Internals
{
    /// <summary>
    /// Marker type that lets the basic test tell which rule produced a result.
    /// </summary>
    public class TestObject : Object
    {
    }

    public abstract class TestSuite : MonoBehaviour
    {
        protected TestSuite() { }

        protected void Passed(string name)
        {
            Debug.Log(string.Format("{0} Test Passed", name));
        }

        public virtual void Awake()
        {
            // Failed Assert calls now throw, so one failure aborts the foreach in Start and skips
            // the remaining tests.
            Assert.raiseExceptions = true;
            Setup();
        }

        public virtual void Start()
        {
            foreach (var test in Tests())
                test();
        }

        protected abstract void Setup();
        public abstract List<Action> Tests();
    }

    public class RewriterTests : TestSuite
    {
        protected Rewriter rewriter;

        public RewriterTests()
        {

        }

        /// <summary>
        /// Replaces the base Awake, so assertion exceptions are not enabled and Setup is not called
        /// for this component.
        /// </summary>
        public override void Awake()
        {
        }

        /// <summary>
        /// Replaces the base Start, so Tests are not run automatically.
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// Rewrites the downloaded JSON with the advanced ruleset and hands the first result, cast
        /// to Node, to callback; callback gets null when that result is not a Node.
        /// </summary>
        public void GetLocationNode(string locationID, Action<Node> callback)
        {
            Action<JSONNode> handler = (JSONNode json) =>
            {
                var rewrite = AdvancedRuleset();
                var rewrote = rewrite.Rewrite(json);
                var ret = rewrote.First() as Node;
                callback(ret);
            };
            string url = string.Format("http://www.valrolin.com/api/3.0.1.0/Request/location.fullTour/{0}?devicename=gearvr&app=VR", locationID);
            IReferenceUtilities.Download(handler, url);
        }

        protected override void Setup()
        {
        }

        public override List<Action> Tests()
        {
            return new List<Action> { BasicTest, AdvancedTest, RootTest };
        }

        #region BasicTest

        private Rewriter BasicRuleset()
        {
            // Declared before the rules so that their lambdas capture the variable; it is read
            // when a rule runs, after the assignment below has set it.
            Rewriter rewriter = null;
            // Tracing {"id": 1}: the object matches only the enumerable rule, whose RewriteAll
            // visits the "id" entry. That JSONData value matches the first rule and becomes a
            // TestObject. Both rules have context Any and a condition, so each scores 1.
            var ruleset = new Internals.IRule[]
            {
                new Rule<string, JSONData>((JSONData value) => { return new TestObject(); }, (string key, JSONData value) => { return key.Contains("id"); }, Model.Any),
                new Rule<string, JSONNode>((JSONNode value) => { return rewriter.RewriteAll(value); }, (string key, JSONNode value) => { return value is IEnumerable; }, Model.Any)
            };
            rewriter = new Rewriter(ruleset);
            return rewriter;
        }

        private void BasicTest()
        {
            var rewriter = BasicRuleset();
            TestObject node = null;
            var json = SimpleJSON.JSON.Parse("{\"id\": 1}");
            var rewritten = rewriter.Rewrite(json);
            if (rewritten != null && rewritten.Any())
            {
                node = rewritten.First() as TestObject;
                Assert.AreNotEqual(null, node);
            }
            else
                Assert.AreNotEqual(null, null);
            Passed("Basic");
        }
        #endregion
        #region AdvancedTest

        /// <summary>
        /// Inside an Institution, a class with "default" becomes a Location that also carries a
        /// Reference named "full location", which WWWRuleset expands once downloaded. URL strings
        /// become image references named "full image" or "thumbnail".
        /// </summary>
        private Rewriter AdvancedRuleset()
        {
            // Captured by the rules' lambdas in the same way as in BasicRuleset.
            Rewriter rewriter = null;
            // At the top (context None), a class with "typeid" becomes an Institution node and one
            // with "tours" a Location. Each node's members are then matched under its model, so a
            // class with "main_media_type" becomes a Stop only inside a Location.
            // Context-plus-condition rules score 2 and beat the enumerable fallback, which scores
            // 1. Id rules and the "title"/"name" rule are modifiers acting on the enclosing node.
            var ruleset = new IRule[]
            {
                new Rule<string, JSONClass>((JSONClass value) => { return new Node(Model.Institution, value); }, (string key, JSONClass value) => { return value.Contains("typeid"); }, Model.None),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.id = new Id(Model.Institution, value); }, (string key, JSONData value) => { return key == "inst_id"; }, Model.Institution),
				new Rule<string, JSONClass>((JSONClass value) => { var ret = new Node(Model.Location, value); ret.Connect(new Reference<Node>("http://dev2.valrolin.com/api/3.0.1.0/Request/location.fullTour/80175?devicename=gearvr&app=VR", WWWRuleset(), "full location")); return ret; }, (string key, JSONClass value) => { return value.Contains("default"); }, Model.Institution),
                new Rule<string, JSONClass>((JSONClass value) => { return new Node(Model.Location, value); }, (string key, JSONClass value) => { return value.Contains("tours"); }, Model.None),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.id = new Id(Model.Location, value); }, (string key, JSONData value) => { return key == "loc_id"; }, Model.Location),
                new Rule<string, JSONClass>((JSONClass value) => { return new Node(Model.Stop, value); }, (string key, JSONClass value) => { return value.Contains("main_media_type"); }, Model.Location),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.id = new Id(Model.Stop, value); }, (string key, JSONData value) => { return key == "stopid"; }, Model.Stop),
				new Rule<string, JSONClass>((JSONClass value) => { return new Node(Model.Photo, value); }, (string key, JSONClass value) => { return value.Contains("photoid"); }, Model.Stop),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.id = new Id(Model.Photo, value); }, (string key, JSONData value) => { return key == "photoid"; }, Model.Photo),
                new Rule<string, JSONData>((JSONData value) => { return new Reference<Image>((string)value, WWWRuleset(), "full image"); }, (string key, JSONData value) => { return key == string.Empty && value.Contains("http"); }, Model.Photo),
                new Rule<string, JSONClass>((JSONClass value) => { return new Node(Model.Video, value); }, (string key, JSONClass value) => { return value.Contains("videoid"); }, Model.Stop),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.id = new Id(Model.Video, value); }, (string key, JSONData value) => { return key == "id"; }, Model.Video),
                new Rule<string, JSONClass>((JSONClass value) => { return new Node(Model.Panorama, value); }, (string key, JSONClass value) => { return value.Contains("internalid"); }, Model.Stop),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.id = new Id(Model.Panorama, value); }, (string key, JSONData value) => { return key == "id"; }, Model.Panorama),
                new Rule<string, JSONData>((JSONData value) => { return new Reference<Image>((string)value, WWWRuleset(), "full image"); }, (string key, JSONData value) => { return key == "path"; }, Model.Panorama),
                new Rule<string, JSONData>((JSONData value) => { return new Reference<Image>((string)value, WWWRuleset(), "thumbnail"); }, (string key, JSONData value) => { return key == "thumbnail" || key == "profileImg"; }, Model.Any),
                new Rule<string, JSONData>((JSONData value, Node node) => { node.name = value; }, (string key, JSONData value) => { return key == "title" || key == "name"; }, Model.Any),
				new Rule<string, JSONNode>((JSONNode value) => { return rewriter.RewriteAll(value); }, (string key, JSONNode value) => { return value is IEnumerable; }, Model.Any)
            };
            rewriter = new Rewriter(ruleset);
            return rewriter;
        }

        private void AdvancedTest()
        {
            string url = "http://dev2.valrolin.com/api/3.0.1.0/Request/location.fullTour/80175?devicename=gearvr&app=VR";
            IReferenceUtilities.Download(AdvancedAction, url);
        }

        /// <summary>
        /// An empty result makes First throw; a first result that is not a Node fails the
        /// assertion.
        /// </summary>
        private void AdvancedAction(JSONNode json)
        {
            var rewriter = AdvancedRuleset();
            var rewritten = rewriter.Rewrite(json);
            var node = rewritten.First() as Node;
            Assert.AreNotEqual(null, node);
            Passed("Advanced");
        }

        #endregion

        #region RootTest
        /// <summary>
        /// Rules applied in Reference.Task, keyed by the reference's name. "full location" parses
        /// the body and returns the resulting node's children, so they join the reference's parent
        /// directly. "node" returns the parsed tree as is. Keys equal to "thumbnail" or containing
        /// "image" become an Image built from the texture.
        /// </summary>
        private Rewriter WWWRuleset()
        {
            Rewriter rewriter = null;
            // The failure rule has context None and a condition, so it scores 2 against 1 for the
            // others. A fresh Rewriter starts in context None, so a failed download yields null
            // and Task connects nothing.
            var ruleset = new IRule[]
            {
                new Rule<string, WWW>((WWW value) => { var node = AdvancedRuleset().Rewrite(SimpleJSON.JSON.Parse(value.text)).First() as Node; return node.connections.ToList(); }, (string key, WWW value) => { return key == "full location"; }, Model.Any),
                new Rule<string, WWW>((WWW value) => { return AdvancedRuleset().Rewrite(SimpleJSON.JSON.Parse(value.text)); }, (string key, WWW value) => { return key == "node"; }, Model.Any),
                new Rule<string, WWW>((WWW value) => { return Utilities.Create<Image>(value.texture); }, (string key, WWW value) => { return key == "thumbnail" || key.Contains("image"); }, Model.Any),
				new Rule<string, WWW>((WWW value) => { return (List<Object>)null; }, (string key, WWW value) => { return !value.Success(); }, Model.None),
            };
            rewriter = new Rewriter(ruleset);
            return rewriter;
        }

        private void RootTest()
        {
            var wrule = WWWRuleset();
            string url = "http://dev2.valrolin.com/api/3.0.1.0/Request/institution/?devicename=gearvr&app=VR&locations=summary&profileImg=panorama";
            var node = new Node(Model.None);
            // The reference has no name, so Task rewrites its download under the key "node".
            node.Connect(new Reference<Node>(url, wrule));
            var child = node.References().First();
            IReferenceUtilities.Download(RootAction, child);
        }

        private void RootAction(Node node)
        {
            // Location nodes inside an institution come from the "default" rule, which attaches
            // the "full location" reference. An empty step here makes First throw and ends the
            // chain.
            var inst = node.All(Model.Institution).First();
            var loc = inst.All(Model.Location).First();
            var locChild = loc.References().First();
            IReferenceUtilities.Download(SecondRootAction, locChild);
        }

        private void SecondRootAction(Node node)
        {
            // Reaching this point means both chained downloads were rewritten without an
            // exception; their contents are not checked.
            Passed("Root");
        }
        #endregion
    }
}
