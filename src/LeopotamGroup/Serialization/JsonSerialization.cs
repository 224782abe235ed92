/*
 * Maps objects to and from JSON by their public fields, keyed by each field's JsonName attribute.
 * Serialize turns any object other than null, a string or a primitive into a name-to-value
 * dictionary for System.Text.Json to write. Deserialize reads a JSON object into a dictionary of
 * JsonElements, creates an instance of T and fills each field whose key it finds there.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace LeopotamGroup.Serialization {
    public static class JsonSerialization {
        static readonly IJsonSerializerStrategy Strategy = new JsonNameSerializerStrategy ();

        public static string Serialize (object obj) {
            object data;
            return JsonSerializer.Serialize (Strategy.TrySerializeNonPrimitiveObject (obj, out data) ? data : obj);
        }

        public static T Deserialize<T> (string json) {
            var data = JsonSerializer.Deserialize<Dictionary<string, object>> (json);
            // A JSON literal null gives default(T) rather than an instance.
            return data == null ? default (T) : (T) Strategy.DeserializeObject (data, typeof (T));
        }
    }

    public sealed class JsonNameAttribute : Attribute {
        public readonly string Name;

        public JsonNameAttribute (string name) {
            Name = name;
        }
    }

    public sealed class JsonNameSerializerStrategy : IJsonSerializerStrategy {
        public bool TrySerializeNonPrimitiveObject (object input, out object output) {
            output = input;
            if (input == null || input is string || input.GetType ().IsPrimitive) {
                return false;
            }
            var data = new Dictionary<string, object> ();
            foreach (var field in input.GetType ().GetFields ()) {
                data[GetName (field)] = field.GetValue (input);
            }
            output = data;
            return true;
        }

        public object DeserializeObject (object value, Type type) {
            var data = (Dictionary<string, object>) value;
            var result = Activator.CreateInstance (type);
            object item;
            foreach (var field in type.GetFields ()) {
                // Absent keys and JSON nulls leave the field as the parameterless constructor set
                // it.
                if (data.TryGetValue (GetName (field), out item) && item != null) {
                    field.SetValue (result, ((JsonElement) item).Deserialize (field.FieldType));
                }
            }
            return result;
        }

        static string GetName (FieldInfo field) {
            // Each public field needs a JsonName attribute, or reading Name fails on a null
            // attribute.
            return field.GetCustomAttribute<JsonNameAttribute> ().Name;
        }
    }
}
