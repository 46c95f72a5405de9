/*
 * Builds a tree of Object instances from parsed data by rule matching. A Rewriter keeps a list of
 * rules and a current Model context. For each key and value it applies the most specific rule that
 * shares the context and catches the input. When that rule yields a Node over an enumerable value,
 * it rewrites the members beneath the node under the node's model and then restores the context.
 * Reference stands in for content at a URL until Task rewrites the downloaded response with its
 * own Rewriter and splices the result into the reference's former parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;


using System.Linq;

namespace ValroLin.Internals
{
    [System.Serializable]
    public class Object
    {
        public string name;
        protected Node parent;
        protected int depth;
        public bool foldoutEnabled;

        /// <summary>
        /// Passing null only detaches. The old parent's Disconnect runs while this.parent still
        /// points at it, before the new parent is stored.
        /// </summary>
        public void Connect(Node parent)
        {
            if (this.parent != null)
                this.parent.Disconnect(this);
            
            this.parent = parent;
        }

        public Node Parent()
        {
            return parent;
        }

        public int Depth
        {
            get
            {
                if (parent == null)
                    return 1;
                return parent.depth + 1;
            }
        }

        public bool IsLeaf()
        {
            return (this is Image);
        }
    }

    [System.Serializable]
    public class Reference<T> : Object, IReference
        where T : Object
    {
        protected string url;
        protected Rewriter rewriter;

        public Reference(string To, Rewriter Uses, string Called = null)
        {
            name = Called;
            url = To;
            rewriter = Uses;
        }

        public string Name()
        {
            return name;
        }

        public string URL()
        {
            return url;
        }

        /// <summary>
        /// Detaches itself, then rewrites the response under its name or, when no name is set, the
        /// lowercase type name (an unnamed Reference&lt;Node&gt; uses "node"). A single unnamed
        /// result inherits the reference's name. The results join the former parent, which is
        /// returned; a null rewrite leaves that parent without this reference and without a
        /// replacement.
        /// </summary>
        public Node Task(WWW www)
        {
            var parent = Parent();
            Connect(null);
            var value = rewriter.Rewrite(name.Or(typeof(T).Name.ToLower()), www);
            if (value != null)
            {
                if (value.Count == 1 && value.First().name.IsEmpty())
                    value.First().name = name;
                parent.Connect(value);
            }
            return parent;
        }
    }

    public class Rewriter
    {
        protected Model context;
        protected IList<IRule> ruleset;

        public Rewriter(params IRule[] rules)
        {
            ruleset = rules.ToList();
            context = Model.None;
        }

        /// <summary>
        /// Returns the previous context so that nested rewrites can restore it.
        /// </summary>
        public Model Bind(Model context)
        {
            var old = this.context;
            this.context = context;
            return old;
        }

        /// <summary>
        /// The rule with the highest Specificity wins: one with context Location and a condition
        /// scores 2 and beats a condition-only Any rule, which scores 1. List.Sort is unstable, so
        /// rules with equal scores have no guaranteed order.
        /// </summary>
        public List<Object> Rewrite(object key, object value)
        {
            List<Object> rewrite = null;
            var rules = ruleset
                .Where(rule => { return rule.Shares(context) && rule.Catches(key, value); })
                .ToList();
            rules.Sort((IRule a, IRule b) => { return b.Specificity().CompareTo(a.Specificity()); });
            if (rules.Any())
            {
                rewrite = rules.First().Rewrite(value);
                // Only a Node result over an enumerable value gets children. They are rewritten
                // under the node's model so that model-scoped rules reach them, and the old
                // context is put back afterwards.
                if (rewrite != null && rewrite.Any() && rewrite.First() is Node && value is IEnumerable)
                {
                    var node = rewrite.First() as Node;

                    var old = Bind(node.model);
                    var list = RewriteAll(value);
                    node.Connect(list);
                    if (node.model == Model.Photo && node.connections.Count == 26)
                        Debug.Log(rules.First().ToString());
                    Bind(old);
                }
            }
            return rewrite;
        }

        public List<Object> RewriteAll(object value)
        {
            var list = value as IEnumerable;
            var ret = new List<Object>();
            foreach(var item in list)
            {
                var rewrite = Rewrite(item);
                if (rewrite != null)
                    ret.AddRange(rewrite);
            }
            return ret;
        }

        /// <summary>
        /// If Utilities.AsKeyValuePair sets neither out value, the whole item is matched under an
        /// empty key.
        /// </summary>
        public List<Object> Rewrite(object value)
        {
            string key = string.Empty;
            object rterm = value;
            Utilities.AsKeyValuePair(value, ref key, ref rterm);
            return Rewrite(key, rterm);
        }
    }

    public class Rule<K, V> : IRule
        where K : class
        where V : class
    {
        /// <summary>
        /// Specificity compares against this exact delegate, so only a rule built without If counts
        /// as unconditional; any supplied predicate scores, even one that always returns true.
        /// </summary>
        protected static Func<K, V, bool> all = (K key, V item) => { return true; };

        protected Model context;
        protected Func<K, V, bool> catches;
        protected Func<V, List<Object>> rewrite;

        public Rule(Func<V, List<Object>> Return, Func<K, V, bool> If = null, Model Context = Model.Any)
        {
            context = Context;
            catches = If.Or(all);
            rewrite = Return;
        }

        public Rule(Func<V, Object> Return, Func<K, V, bool> If = null, Model Context = Model.Any)
        {
            context = Context;
            catches = If.Or(all);
            rewrite = Return.Listify<V, Object>();
        }

        /// <summary>
        /// Produces a Modifier holding the action with the value already bound; the Node it
        /// receives is supplied wherever that Modifier is applied.
        /// </summary>
        public Rule(Action<V, Node> Modifier, Func<K, V, bool> If = null, Model Context = Model.Any)
        {
            context = Context;
            catches = If.Or(all);
            Func<V, Object> Return = (V value) => { return new Modifier(Modifier.Curry(value)); };
            rewrite = Return.Listify<V, Object>();
        }

        /// <summary>
        /// Ranges from 0 to 2: one point for a specific context, one for a custom condition.
        /// </summary>
        public int Specificity()
        {
            int score = 0;
            if (context != Model.Any)
                ++score;
            if (catches != all)
                ++score;
            return score;
        }

        public bool Shares(Model context)
        {
            return this.context == Model.Any || this.context == context;
        }

        /// <summary>
        /// False when the value is not a V or the key is null, so a JSONData rule ignores JSONClass
        /// values.
        /// </summary>
        public bool Catches(object key, object value)
        {
            var K = key as K;
            var V = value as V;
            if (V != null && key != null)
                return catches(K, V);
            return false;
        }

        public List<Object> Rewrite(object value)
        {
            var V = value as V;
            if (V != null)
                return rewrite(V);
            return null;
        }

        public override string ToString()
        {
            return string.Format("Rule<{0}, {1}> follows {2}", typeof(K), typeof(V), context);
        }
    }
}
