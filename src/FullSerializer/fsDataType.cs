/*
 * Names seven value kinds: array, object, double, 64-bit integer, boolean, string and null.
 */
namespace FullSerializer {
    public enum fsDataType {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
