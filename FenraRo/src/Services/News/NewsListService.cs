/*
 * Downloads an RSS document from a URL and turns every item element into a NewsDetails.
 * GetNewsList fetches and parses the feed, then ReadItem maps one item at a time: plain RSS
 * elements fill the text fields, and the item's HTML goes through FeedParser, whose Parse runs
 * before its Body, Images and Links are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using FenraRo.Models.News;
using FenraRo.Services.HttpClient;
using FenraRo.Utils.Syndication;

namespace FenraRo.Services.News
{
    /// <summary>
    /// Reads the news RSS feed; each item's HTML goes through FeedParser for its body, images and
    /// links.
    /// </summary>
    public class NewsListService : INewsListService
    {
        public const string FeedUrl = "https://jobs.example/noticias/feed";

        /// <summary>
        /// The content, Dublin Core and Media RSS namespaces that content:encoded, dc:creator and
        /// media:credit live in; a bare element name would not match them.
        /// </summary>
        private static readonly XNamespace Content = "http://purl.org/rss/1.0/modules/content/";
        private static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";
        private static readonly XNamespace Media = "http://search.yahoo.com/mrss/";

        private readonly IRequestProvider requestProvider;

        public NewsListService(IRequestProvider requestProvider)
        {
            this.requestProvider = requestProvider;
        }

        public async Task<ICollection<NewsDetails>> GetNewsList(string url)
        {
            var httpClient = requestProvider.CreateHttpClient("user_key", string.Empty);
            // Invalid XML makes Parse throw, and that exception, like a failed request, goes to
            // the caller.
            var feed = XDocument.Parse(await httpClient.GetStringAsync(url));

            return feed.Descendants("item").Select(ReadItem).ToList();
        }

        private static NewsDetails ReadItem(XElement item)
        {
            // HTML comes from content:encoded, else description, else an empty string, so the
            // parser never gets null.
            var parser = new FeedParser((string)item.Element(Content + "encoded") ?? (string)item.Element("description") ?? string.Empty);
            parser.Parse();

            // A missing or unparseable pubDate leaves date at default(DateTimeOffset) instead of
            // throwing.
            DateTimeOffset.TryParse((string)item.Element("pubDate"), System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out DateTimeOffset date);

            // An item without category elements gets one empty-string tag, so Tags is never empty.
            return new NewsDetails
            {
                Id = (string)item.Element("guid") ?? (string)item.Element("link"),
                Title = (string)item.Element("title"),
                Subtitle = (string)item.Element(Dc + "creator"),
                Description = (string)item.Element("description"),
                Date = date.LocalDateTime,
                Tags = item.Elements("category").Select(c => c.Value).DefaultIfEmpty(string.Empty).ToList(),
                Font = (string)item.Element("source"),
                ImageCreatedBy = (string)item.Element(Media + "credit"),
                Body = parser.Body,
                Images = parser.Images,
                Links = parser.Links
            };
        }
    }
}
