/*
 * Turns an HTML fragment from a feed into a reduced HTML body plus separate lists of images and
 * links, using HtmlAgilityPack. Parse must be called after construction to fill Body, Images and
 * Links. It loads the cleaned input, pulls out the images, then the links, then adds a line break
 * after each kept paragraph, and finally stores the rewritten HTML in Body. Images and anchor tags
 * are removed from the document as they are collected, so Body keeps the remaining markup and the
 * links' inner content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

namespace FenraRo.Utils.Syndication
{
    public class FeedParser
    {
        public string Input = string.Empty;

        public string Body { get; set; } = string.Empty;

        public List<ImageItem> Images { get; set; } = new List<ImageItem>();

        public List<LinkItem> Links { get; set; } = new List<LinkItem>();

        private const string DefaultLinkText = "Más información";

        public FeedParser(string input)
        {
            Input = input;
        }

        public void Parse()
        {
            HtmlDocument document = LoadDocument(Input);
            Images = ExtractImages(document);
            Links = ExtractLinks(document);
            // Order matters: images are handled before links, so an image inside an anchor is
            // swapped for the default link text while the anchor still exists, and only then is
            // the anchor unwrapped.
            FormatBody(document);
            Body = document.DocumentNode.OuterHtml;
        }

        private static HtmlDocument LoadDocument(string input)
        {
            input = CleanInput(input);
            var doc = new HtmlDocument();
            doc.LoadHtml(input);
            return doc;
        }

        /// <summary>
        /// Replaces curly quotes, the en dash and &amp;nbsp; with plain characters before parsing;
        /// the ellipsis entity becomes a dash and a space.
        /// </summary>
        public static string CleanInput(string input)
        {
            input = input.Replace("&#8221;", "\"");
            input = input.Replace("&#8220;", "\"");
            input = input.Replace("&#8211;", "-");
            input = input.Replace("&nbsp;", " ");
            input = input.Replace("&#8230;", "- ");

            return input;
        }

        private void FormatBody(HtmlDocument document)
        {
            const string linebreak = "<br/>";

            // The paragraphs are collected into a list first because removal and insertion change
            // the tree during the loop.
            List<HtmlNode> paragraphNodes = document.DocumentNode.Descendants("p").ToList();

            foreach (HtmlNode paragraphNode in paragraphNodes)
            {
                // Empty paragraphs are dropped; every other paragraph gets a <br/> sibling right
                // after it.
                if (!RemoveEmptyNode(paragraphNode))
                    paragraphNode.ParentNode.InsertAfter(HtmlNode.CreateNode(linebreak), paragraphNode);
            }
        }

        private static bool RemoveEmptyNode(HtmlNode containerNode)
        {
            // A paragraph with any attribute is always kept, even when it has no text.
            if (containerNode.Attributes.Count != 0) 
                return false;

            if (containerNode.InnerText == null || string.IsNullOrWhiteSpace(containerNode.InnerText))
            {
                containerNode.Remove();
                return true;
            }

            return false;
        }

        private static List<ImageItem> ExtractImages(HtmlDocument document)
        {
            List<HtmlNode> imageNodes = document.DocumentNode.Descendants("img").ToList();

            RemoveImageNodes(imageNodes);

            return GetImageItems(imageNodes);
        }

        private static void RemoveImageNodes(List<HtmlNode> imageNodes)
        {
            foreach (HtmlNode imageNode in imageNodes)
            {
                HtmlNode parentNode = imageNode.ParentNode;
                // An image inside an anchor is replaced by the default link text so the link still
                // has something to show; anywhere else the image is simply removed.
                if (parentNode.Name.Equals("a"))
                    parentNode.ReplaceChild(HtmlNode.CreateNode(DefaultLinkText), imageNode);
                else
                    imageNode.Remove();
            }
        }

        private static List<ImageItem> GetImageItems(List<HtmlNode> imageNodes)
        {
            // The detached nodes still carry their attributes. A missing attribute becomes an
            // empty string, which ImageItem cannot parse and replaces with its fixed size.
            return imageNodes.Select(i => new ImageItem
            {
                Url = i.GetAttributeValue("src", string.Empty),
                StringHeight = i.GetAttributeValue("height", string.Empty),
                StringWidth = i.GetAttributeValue("width", string.Empty)
            }).ToList();
        }

        private static List<LinkItem> ExtractLinks(HtmlDocument document)
        {
            List<HtmlNode> linkNodes = document.DocumentNode.Descendants("a").ToList();

            RemoveLinkNodes(linkNodes);

           return GetLinkItems(linkNodes);
        }

        private static void RemoveLinkNodes(List<HtmlNode> linkNodes)
        {
            foreach (HtmlNode linkNode in linkNodes)
            {
                HtmlNode parentNode = linkNode.ParentNode;
                // Passing true keeps the anchor's children in the parent, so the link text stays
                // in the body while the anchor tag is removed.
                parentNode.RemoveChild(linkNode, true);
            }
        }

        private static List<LinkItem> GetLinkItems(List<HtmlNode> linkNodes)
        {
            // Blank link text falls back to the default title, and links to the site root are then
            // dropped.
            return FilterLinks(linkNodes.Select(i => new LinkItem
            {
                Url = i.GetAttributeValue("href", string.Empty),
                Title = !string.IsNullOrWhiteSpace(i.InnerText) ? i.InnerText : DefaultLinkText
            }).ToList());
        }

        /// <summary>
        /// Expression-bodied, so a new list is built on every access; it holds the root URL with
        /// and without a trailing slash.
        /// </summary>
        private static List<string> _urlsExcluded => new List<string>()
        {
            "https://jobs.example/",
            "https://jobs.example"
        };


        private static List<LinkItem> FilterLinks(List<LinkItem> links)
        {
            return links.Where(i => !_urlsExcluded.Contains(i.Url)).ToList();
        }
    }
}
