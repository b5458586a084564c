namespace TelbeRen.ValiFrame.SerialBusProducts.IEEEOpenProduct
{
    /// <summary>
    /// Names of the product shown in captions.
    /// </summary>
    public static class ProgramInformation
    {
        public const string Standard = "IEEEOpen";
        public const string StandardLabelLong = "IEEEOpen Automotive Ethernet";
    }
}
