// Stand-in for Xamarin.Essentials' Share: the device shows what is shared as a "SHARE <title> <text> <uri>" line.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            var parts = new[] { request.Title, request.Text, request.Uri }.Where(part => !string.IsNullOrEmpty(part));
            Console.Out.WriteLine("SHARE " + string.Join(" ", parts));
            return Task.CompletedTask;
        }
    }
}
