/*
 * Contract for custom conversion of non-primitive values during JSON serialization and
 * deserialization.
 */
using System;

namespace LeopotamGroup.Serialization {
    public interface IJsonSerializerStrategy {
        bool TrySerializeNonPrimitiveObject (object input, out object output);

        object DeserializeObject (object value, Type type);
    }
}
