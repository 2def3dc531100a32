// Stand-in for UnityEngine.Resources (Unity engine). Files under <output>/Resources/: X.txt/.json/.bytes load as a TextAsset; a prefab is
// X.prefab.json (or a .json holding "components"): {"name":"X","active":true,"components":[{"type":"Name","fields":{..}}],"children":[{..}]}.
// Fields are filled like JsonUtility.FromJsonOverwrite; a string given for an Object-typed field is a Resources path, or "./a/b" a child of the prefab.
// A texture field given as {"name":"N"} holds a blank texture named N (art that can't be had here).
// X.ogg loads as an AudioClip named X (a blank file is a placeholder clip).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path, Type type)
        {
            string file = null;
            foreach (string ext in new[] { ".prefab.json", ".json", ".txt", ".bytes", ".ogg", "" })
            {
                string f = Path.Combine(root, path + ext);
                if (file == null && File.Exists(f))
                {
                    file = f;
                }
            }
            if (file == null)
            {
                return null;
            }
            if (file.EndsWith(".ogg"))
            {
                return type.IsAssignableFrom(typeof(AudioClip)) ? new AudioClip { name = Path.GetFileName(path) } : null;
            }
            GameObject go = null;
            if (type != typeof(TextAsset) && !prefabs.TryGetValue(file, out go) && file.EndsWith(".json"))
            {
                JObject j = JToken.Parse(File.ReadAllText(file)) as JObject;
                if (j != null && (file.EndsWith(".prefab.json") || j["components"] != null))
                {
                    go = Build(j, file);
                }
            }
            if (go != null)
            {
                return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
            }
            // This stub makes a new TextAsset on every call, just as the .ogg branch makes a new
            // AudioClip. Unity returns the same loaded asset object for a path until it is
            // unloaded. Here only prefabs are reused, through the prefabs cache keyed by file.
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }

        static GameObject Build(JObject j, string file)
        {
            GameObject go = prefabs[file] = Engine.NewPrefab((string)j["name"]);
            List<KeyValuePair<Component, JObject>> fills = new List<KeyValuePair<Component, JObject>>();
            Shape(j, go, fills);
            JsonSerializer s = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new FieldsResolver(),
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Converters = { new ObjectConverter { prefab = go } }
            });
            foreach (KeyValuePair<Component, JObject> f in fills)
            {
                try
                {
                    s.Populate(f.Value.CreateReader(), f.Key);
                }
                catch (JsonException e)
                {
                    Debug.LogError("Prefab " + go.name + ": " + e.Message);
                }
            }
            return go;
        }

        static void Shape(JObject j, GameObject go, List<KeyValuePair<Component, JObject>> fills)
        {
            go.active = (bool?)j["active"] ?? true;
            foreach (JObject c in j["components"] ?? new JArray())
            {
                Type t = Engine.FindType((string)c["type"]);
                if (t == null)
                {
                    Debug.LogWarning("Prefab " + go.name + ": no component type " + c["type"]);
                    continue;
                }
                Component comp = go.GetComponent(t) ?? go.AddComponent(t);
                if (c["fields"] is JObject)
                {
                    fills.Add(new KeyValuePair<Component, JObject>(comp, (JObject)c["fields"]));
                }
            }
            foreach (JObject k in j["children"] ?? new JArray())
            {
                GameObject child = new GameObject((string)k["name"]);
                child.transform.SetParent(go.transform, false);
                Shape(k, child, fills);
            }
        }

        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Engine.Fields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        class ObjectConverter : JsonConverter
        {
            public GameObject prefab;

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.Object && typeof(Texture2D).IsAssignableFrom(objectType))
                {
                    return new Texture2D(1, 1) { name = (string)token["name"] };
                }
                string path = token.Type == JTokenType.String ? (string)token : null;
                if (path == null || !path.StartsWith("."))
                {
                    return path == null ? null : Load(path, objectType);
                }
                Transform t = path == "." ? prefab.transform : prefab.transform.Find(path.Substring(2));
                return t == null || objectType == typeof(GameObject) ? (t == null ? null : t.gameObject) : t.gameObject.GetComponent(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
