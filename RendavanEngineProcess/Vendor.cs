/*
 * Defines three named integer values for choosing a vendor.
 */
namespace Rendavan.Engine.Process
{
    public enum Vendor
    {
        /// <summary>
        /// Zero, so default(Vendor) and unset fields read as INVALID.
        /// </summary>
        INVALID = 0,
        EVRITRA = 1,
        THINK = 2
    }
}
