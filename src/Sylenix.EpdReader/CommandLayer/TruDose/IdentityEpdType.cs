namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    // THIS IS THE TYPE FIELD IN THE READ IDENTITY PACKET
    public enum IdentityEpdType : byte
    {
        Mk2BetaGamma = 0,
        Mk2Neutron = 3,

        TruDoseBetaGamma = 4,
        TruDoseNeutron = 7,

        Mk2Gamma = 0x10,
        /// <summary>
        /// 0x10 + 4 gives 0x14.
        /// </summary>
        TruDoseGamma = Mk2Gamma + TruDoseBetaGamma
    }
}
