namespace QuickMail.DataModels
{
    /// <summary>
    /// Outgoing encryption as stored in Settings.SendCryptType: the index of SendCryptTypeComboBox.
    /// </summary>
    public enum CryptTypes
    {
        None = 0,
        Ssl = 1,
        Tls = 2
    }
}
