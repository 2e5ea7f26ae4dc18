namespace QuickMail.DataModels
{
    /// <summary>
    /// Outgoing authentication as stored in Settings.SendAutinfecationType: the index of
    /// SendAuthenticationTypeComboBox, then the modes that the combo box doesn't offer.
    /// </summary>
    public enum AuthenticateTypes
    {
        Auto = 0,
        Plain = 1,
        Login = 2,
        Cram_MD5 = 3,
        PopBeforeSmtp = 4,
        None = 5
    }
}
