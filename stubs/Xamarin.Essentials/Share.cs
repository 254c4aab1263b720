// Stands in for Xamarin.Essentials' Share: the share sheet prints what it is given.
using System;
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
            Console.WriteLine("[Share] " + request.Title + ": " + request.Text + " " + request.Uri);
            return Task.CompletedTask;
        }
    }
}
