/*
 * Checks that an anonymous request to a manager page is redirected to the admin login.
 */
using System.Net;

public class StartTests
{
    [Fact]
    public void Admin_page_without_session_redirects_to_login()
    {
        var r = new Site().Get("/Manager_Banner");
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        Assert.Equal("/Admin/Login", r.Headers.Location?.OriginalString);
    }
}
