/*
 * Declares an enum that tells apart a base-class example object from a subclass one.
 */
namespace RenleRa.Json.Examples
{
    #region usings

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;

    #endregion

    public enum JNObjectType
    {
        BaseClass, SubClass
    }
}
