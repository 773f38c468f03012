/*
 * Declares hooks around serialization and deserialization; the two that take fsData by ref may
 * replace that data.
 */
using System;

namespace FullSerializer {
    public interface fsISerializationCallbacks {
        void OnBeforeSerialize(Type storageType);
        void OnAfterSerialize(Type storageType, ref fsData data);
        void OnBeforeDeserialize(Type storageType, ref fsData data);
        void OnAfterDeserialize(Type storageType);
    }
}
