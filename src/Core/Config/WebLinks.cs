namespace BriraDor.Unity.Elements.Runtime.Core.Config
{
    /// <summary>
    /// External page links made by adding routes to BaseUrl. Static initializers run in the order
    /// written, so BaseUrl is set first; changing BaseUrl later does not update the other links.
    /// </summary>
    public static class WebLinks
    {
        public static string BaseUrl = "https://app.example";
        public static string HelpUrl = BaseUrl + "/#/help";
        public static string TermsOfServiceUrl = BaseUrl + "/#/terms";
        public static string PrivacyPolicyUrl = BaseUrl + "/#/privacy";
        public static string UserSettingsUrl = BaseUrl + "/#/settings";
        public static string GiveFeedbackURL = BaseUrl + "/#/contact-us/feedback";
        public static string RequestContentURL = BaseUrl + "/#/contact-us/content";
    }
}
