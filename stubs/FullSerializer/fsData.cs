// A stand-in for the rest of the FullSerializer library, which no registry serves: its data class,
// empty, as no member of it is called.
namespace FullSerializer {
    /// <summary>
    /// A serialized value.
    /// </summary>
    public class fsData {
    }
}
