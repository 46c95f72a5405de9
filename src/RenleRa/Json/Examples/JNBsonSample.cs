/*
 * Round-trips a sample model through BSON with Json.NET. It fills the model, serializes it into a
 * memory stream and logs the bytes as Base64. It then reads the same bytes back into a new model
 * and logs that model's string value, all synchronously inside the one Sample call.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json;
using System.IO;

namespace RenleRa.Json.Examples
{
    public class JNBsonSample
    {

        public JNBsonSample() { }

        public void Sample()
        {
            JNSimpleObjectModel model = new JNSimpleObjectModel();
            model.IntValue = 5;
            model.FloatValue = 4.98f;
            model.StringValue = "Simple Object";
            model.IntList = new List<int>(new int[] { 4, 7, 25, 34 });
            model.ObjectType = JNObjectType.BaseClass;

            byte[] data = new byte[] { };
            using (MemoryStream ms = new MemoryStream())
            {
                using (BsonWriter bw = new BsonWriter(ms))
                {
                    JsonSerializer js = new JsonSerializer();
                    js.Serialize(bw, model);
                }
                // The bytes are copied out after the writer's using block ends;
                // MemoryStream.ToArray still returns them even if disposing the writer closed the
                // stream.
                data = ms.ToArray();
                string hex = System.Convert.ToBase64String(data);
                Debug.logger.Log(hex);
            }


            JNSimpleObjectModel dmodel;
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (BsonReader br = new BsonReader(ms))
                {
                    JsonSerializer js = new JsonSerializer();
                    dmodel = js.Deserialize<JNSimpleObjectModel>(br);
                }
            }
            
            if(dmodel != null)
                Debug.logger.Log(dmodel.StringValue);
        }
    }
}
