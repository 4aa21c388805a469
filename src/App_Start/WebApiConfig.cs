/*
 * Sets up Web API routing: attribute routes are mapped first, then a conventional route covers
 * controllers without them.
 */
using System.Web.Http;

namespace MusicCloud
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.MapHttpAttributeRoutes();

            // Because id is optional, both api/albums and api/albums/5 match this route.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
