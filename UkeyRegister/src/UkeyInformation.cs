namespace UkeyRegister
{
    /// <summary>
    /// What LoadUkey reads from a key: its name and, when registered, its record.
    /// </summary>
    public class UkeyInformation
    {
        public string Name { get; set; }
        public RegisterInformationV2.RegisterInformationV2 RegisterInformation { get; set; }
        public byte[] StampBytes { get; set; }
    }
}
