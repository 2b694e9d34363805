// Stand-in for Microsoft.AspNet.WebPages.OAuth (not served here): AuthConfig only imports the namespace and registers no client.
namespace Microsoft.Web.WebPages.OAuth
{
    public static class OAuthWebSecurity
    {
    }
}
