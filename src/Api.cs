/*
 * Downloads two small JSON documents over HTTP and hands the parsed values to a caller-supplied
 * callback along with a success flag. Both methods are async void, so callers cannot await them
 * and learn the outcome only through the callback. On failure the callback gets false plus 0 or
 * null. Banner just holds the image and link strings read from the banner JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace ObroVia
{
    public class Api
    {
        public string UrlGetTotalBlacklistHosts = "https://api.dns-service.example/totalBlacklistHosts";
        public string UrlGetBanners             = "https://adm.dns-service.example/Public/App_Banners/banners.json";

        /// <summary>
        /// A failed download, unparsable JSON, or a "total" that is missing or not convertible to
        /// long throws here and goes to the catch; an exception thrown by the callback itself is
        /// caught too, so the callback then runs again with false.
        /// </summary>
        public async void GetTotalBlacklistHosts(Action<bool, long> callback)
        {
            using (var wc = new WebClient())
            {
                try
                {
                    string json = await wc.DownloadStringTaskAsync(UrlGetTotalBlacklistHosts);
                    JToken j = JsonConvert.DeserializeObject<JToken>( json );
                    long Total = (long)j["total"];

                    callback.Invoke(true, Total);
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc);
                    callback.Invoke(false, 0);
                }
            }
        }

        public async void GetBottomBanner(Action<bool, Banner> callback)
        {
            using (var wc = new WebClient())
            {
                try
                {
                    string json = await wc.DownloadStringTaskAsync(UrlGetBanners);
                    JToken j = JsonConvert.DeserializeObject<JToken>(json);
                    // Expects {"windowsBottom":{"image":…,"link":…}}; a missing "windowsBottom"
                    // throws on the second index and lands in the catch, while a missing "image"
                    // or "link" just yields a null field.
                    Banner b = new Banner((string) j["windowsBottom"]["image"], (string)j["windowsBottom"]["link"]);

                    callback.Invoke(true, b);
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc);
                    callback.Invoke(false, null);
                }
            }
        }
    }

    public class Banner
    {
        public string Image;
        public string Link;

        public Banner(string Image, string Link)
        {
            this.Image   = Image;
            this.Link    = Link;
        }
    }
}
