/*
 * Names three member selection modes: opt in, opt out and default.
 */
namespace FullSerializer {
    public enum fsMemberSerialization {
        OptIn,
        OptOut,
        Default
    }
}
