/*
 * Holds an untyped item together with integer type and permission values.
 */
namespace PriteRa
{
    class InitializationData
    {
        public dynamic item { get; set; }
        public int itemType;
        public int permissionLevel;
    }
}
