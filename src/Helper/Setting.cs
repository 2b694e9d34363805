using System.Web;

namespace Project_Website.Helper
{
    public class Setting
    {
        /// <summary>
        /// The site's own root address, taken from the current request, without a trailing slash,
        /// e.g. "http://127.0.0.1:8080".
        /// </summary>
        public static string Name_Website()
        {
            HttpRequest request = HttpContext.Current.Request;
            return (request.Url.GetLeftPart(System.UriPartial.Authority) + request.ApplicationPath).TrimEnd('/');
        }
    }
}
