/*
 * Provides an authentication setup hook whose body registers no providers.
 */
using Project_Website.Models;
using Microsoft.Web.WebPages.OAuth;
using System.Web;
namespace Project_Website
{
    public static class AuthConfig
    {
        public static void RegisterAuth()
        {
        }
    }
}
