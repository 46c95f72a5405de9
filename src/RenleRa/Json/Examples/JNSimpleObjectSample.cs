/*
 * Round-trips a sample model through JSON text with Json.NET's JsonConvert and logs how many items
 * came back in its list; the model types below are plain property bags that the serializer maps by
 * property name.
 */
using System.Collections.Generic;
using UnityEngine;

using RenleRa.Json.Examples;

namespace RenleRa.Json.Examples
{
    public class JNSimpleObjectSample
    {
        public JNSimpleObjectSample() { }

        public void Sample()
        {
            JNSimpleObjectModel model = new JNSimpleObjectModel();
            model.IntValue = 5;
            model.FloatValue = 4.98f;
            model.StringValue = "Simple Object";
            model.IntList = new List<int>(new int[] { 4, 7, 25, 34 });
            model.ObjectType = JNObjectType.BaseClass;

            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(model);

            JNSimpleObjectModel dmodel = Newtonsoft.Json.JsonConvert.DeserializeObject<JNSimpleObjectModel>(jsonString);

            // Logs 4 here, since the list was built from four ints.
            Debug.logger.Log(dmodel.IntList.Count);

        }

    }

    public class JNSimpleObjectModel
    {
        public int IntValue { get; set; }
        public float FloatValue { get; set; }
        public string StringValue { get; set; }
        public List<int> IntList { get; set; }
        public JNObjectType ObjectType { get; set; }
    }

    /// <summary>
    /// Adds one string property on top of the base model's five.
    /// </summary>
    public class JNSubClassModel : JNSimpleObjectModel
    {
        public string SubClassStringValue { get; set; }
    }
}
