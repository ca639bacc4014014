using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

namespace EvlaRix.Tests
{
    /// <summary>
    /// Uses the started site as a browser does: GET, post back a WebForms form with all its fields
    /// and the button pressed, cookies, redirects.
    /// </summary>
    public sealed class Browser : IDisposable
    {
        private static readonly Regex InputTag = new Regex(@"<input\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex SelectTag = new Regex(@"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex OptionTag = new Regex(@"<option\b([^>]*)>([^<]*)", RegexOptions.IgnoreCase);
        private static readonly Regex TextAreaTag = new Regex(@"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex FormTag = new Regex(@"<form\b([^>]*)>", RegexOptions.IgnoreCase);

        private readonly HttpClient _client;
        private readonly CookieContainer _cookies = new CookieContainer();

        public Browser()
        {
            // Redirects are followed by Send itself, so that Url ends up as the last hop's
            // address. FormTarget and At depend on that. The one cookie container is what
            // ForgetSession edits.
            HttpClientHandler handler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                UseCookies = true,
                CookieContainer = _cookies
            };
            _client = new HttpClient(handler) { Timeout = TimeSpan.FromMinutes(3) };
        }

        /// <summary>The address of the page shown now (after redirects).</summary>
        public Uri Url { get; private set; }

        public string Html { get; private set; }

        public HttpStatusCode Status { get; private set; }

        public Browser Get(string pathOrUrl)
        {
            // A path is resolved against the page shown now, or against Site.Url before the first
            // request. A leading "/" always starts at the host's root.
            return Send(HttpMethod.Get, new Uri(Url ?? Site.Url, pathOrUrl), null);
        }

        /// <summary>
        /// Posts back the page's form: its hidden fields, inputs, checked boxes and selected options,
        /// changed by <paramref name="set"/> (a name or the last part of a name after '$', an unchecked box's too; a null value unticks a box), with the submit
        /// button whose name or caption is <paramref name="button"/> (null: the first submit button), or the image button of that name.
        /// </summary>
        public Browser Submit(string button, params string[] set)
        {
            return Post(SubmitFields(button, set));
        }

        /// <summary>
        /// Submits the form as <see cref="Submit"/> does (multipart), with a file of that name and content chosen in the file input
        /// <paramref name="fileInput"/>.
        /// </summary>
        public Browser Upload(string button, string fileInput, string fileName, byte[] content, params string[] set)
        {
            MultipartFormDataContent body = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> field in SubmitFields(button, set))
            {
                body.Add(new StringContent(field.Value), field.Key);
            }

            // No extra names are given, because Fields skips file inputs. The file input can only
            // be found among the page's input tags.
            body.Add(new ByteArrayContent(content), FieldName(new string[0], fileInput), fileName);
            return Send(HttpMethod.Post, FormTarget(), body);
        }

        /// <summary>
        /// Posts back as a click on the link whose text is <paramref name="text"/> does (a LinkButton, a TreeView node): its
        /// __doPostBack target and argument.
        /// </summary>
        public Browser Click(string text)
        {
            // The quotes around the target and argument may come HTML-encoded as &#39;. The link's
            // text must be the anchor's whole text, and a target holding ' or & is never found.
            Match link = Regex.Match(Html, @"__doPostBack\((?:'|&#39;)([^'&]+)(?:'|&#39;),(?:'|&#39;)([^'&]*)(?:'|&#39;)\)""[^>]*>" + Regex.Escape(text) + "</a>");
            Assert(link.Success, "no link " + text);
            Dictionary<string, string> fields = Fields();
            fields["__EVENTTARGET"] = link.Groups[1].Value;
            fields["__EVENTARGUMENT"] = link.Groups[2].Value;
            return Post(fields);
        }

        /// <summary>
        /// Posts back the page's form as a LinkButton or an AutoPostBack list does: __EVENTTARGET is the control whose name is or
        /// ends with <paramref name="target"/> (the first such on the page), with the fields changed by <paramref name="set"/>.
        /// </summary>
        public Browser PostBack(string target, params string[] set)
        {
            Dictionary<string, string> fields = Fields();
            // The set array is read as name, value pairs. An odd last entry is ignored.
            for (int i = 0; i + 1 < set.Length; i += 2)
            {
                fields[FieldName(fields.Keys, set[i])] = set[i + 1];
            }

            // The page's __doPostBack targets come ahead of the fields. That way a LinkButton,
            // which sends no field of its own, can be the target.
            IEnumerable<string> targets = Regex.Matches(Html, @"__doPostBack\((?:'|&#39;)([^'&]+)").Cast<Match>().Select(m => m.Groups[1].Value);
            fields["__EVENTTARGET"] = FieldName(targets.Concat(fields.Keys), target);
            fields["__EVENTARGUMENT"] = string.Empty;
            return Post(fields);
        }

        /// <summary>Posts JSON to a script service method (path relative to the site) and gives the answer's text.</summary>
        public string PostJson(string path, string json)
        {
            using (StringContent content = new StringContent(json, System.Text.Encoding.UTF8, "application/json"))
            {
                // Url and Html become the service's answer, so a page must be fetched again before
                // Submit or Click.
                return Send(HttpMethod.Post, new Uri(Site.Url, path), content).Html;
            }
        }

        /// <summary>The options (value, text) of the select whose name is or ends with <paramref name="name"/>.</summary>
        public List<KeyValuePair<string, string>> Options(string name)
        {
            // First throws when no select matches. The key is the option's value attribute, or its
            // decoded text when it has none, as a browser sends.
            Match select = SelectTag.Matches(Html).Cast<Match>().First(m => Matches(Attr(m.Groups[1].Value, "name"), name));
            return OptionTag.Matches(select.Groups[2].Value).Cast<Match>()
                .Select(o => new KeyValuePair<string, string>(Attr(o.Groups[1].Value, "value") ?? Decode(o.Groups[2].Value), Decode(o.Groups[2].Value).Trim()))
                .ToList();
        }

        /// <summary>Drops the session cookie, as when the session on the server has ended; the sign-in cookie stays.</summary>
        public void ForgetSession()
        {
            foreach (Cookie cookie in _cookies.GetCookies(Site.Url))
            {
                if (cookie.Name == "ASP.NET_SessionId")
                {
                    // Only the session cookie is marked expired, so the container stops sending
                    // it. The sign-in cookie goes on.
                    cookie.Expired = true;
                }
            }
        }

        public bool Has(string text)
        {
            return Html != null && Html.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public bool At(string path)
        {
            return Url.AbsolutePath.EndsWith(path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The last answer of a dialog opened with <see cref="InDialog"/>.</summary>
        public string DialogHtml { get; private set; }

        /// <summary>
        /// Opens a dialog (DialogHost.aspx?pconid=N...) in the modal frame of the page shown now (inframe=1, as Js/PopupDialog.js
        /// does), posts it back with the button and the fields, then posts back the page as the dialog's closing script does.
        /// </summary>
        public Browser InDialog(string dialogPath, string button, params string[] set)
        {
            return InDialog(dialogPath, dialog => dialog.Submit(button, set));
        }

        /// <summary>
        /// Opens a dialog as <see cref="InDialog(string, string, string[])"/> does, walks it (and the dialogs that it leads to) with
        /// <paramref name="steps"/>, then posts back the page as the dialog's closing script does.
        /// </summary>
        public Browser InDialog(string dialogPath, Action<Browser> steps)
        {
            // The page is kept aside because steps overwrite Url and Html. Restoring them lets the
            // final post carry the page's own form, not the dialog's.
            Uri pageUrl = Url;
            string pageHtml = Html;
            steps(Get(dialogPath + (dialogPath.Contains("?") ? "&" : "?") + "inframe=1"));
            DialogHtml = Html;
            Url = pageUrl;
            Html = pageHtml;
            return Post(Fields());
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        private Browser Post(Dictionary<string, string> fields)
        {
            // Encoded here: Mono's FormUrlEncodedContent refuses a value as long as a big page's view state.
            string body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            return Send(HttpMethod.Post, FormTarget(), new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"));
        }

        private Uri FormTarget()
        {
            Match form = FormTag.Match(Html);
            Assert(form.Success, "no form on " + Url);
            string action = Attr(form.Groups[1].Value, "action");
            // With no action, the form posts to the page's own address. A relative action is
            // resolved against it.
            return string.IsNullOrEmpty(action) ? Url : new Uri(Url, action);
        }

        /// <summary>The form's fields changed by <paramref name="set"/>, with the submit button pressed.</summary>
        private Dictionary<string, string> SubmitFields(string button, string[] set)
        {
            Dictionary<string, string> fields = Fields();
            for (int i = 0; i + 1 < set.Length; i += 2)
            {
                // A null value removes the field, as an unchecked box is not sent.
                if (set[i + 1] == null)
                {
                    fields.Remove(FieldName(fields.Keys, set[i]));
                }
                else
                {
                    fields[FieldName(fields.Keys, set[i])] = set[i + 1];
                }
            }

            // A button is picked by name, by name after '$', or by caption. A default pair has a
            // null Key, which marks "none found".
            KeyValuePair<string, string> pressed = SubmitButtons()
                .FirstOrDefault(b => button == null || Matches(b.Key, button) || b.Value == button);
            // Image buttons are looked up only by name, and never when button is null.
            string image = InputTag.Matches(Html).Cast<Match>().Where(m => (Attr(m.Value, "type") ?? string.Empty).ToLowerInvariant() == "image")
                .Select(m => Attr(m.Value, "name")).FirstOrDefault(n => button != null && Matches(n, button));
            Assert(pressed.Key != null || image != null, "no submit button " + button);
            // A submit button is preferred over an image button that also matches.
            if (pressed.Key == null)
            {
                // An image button sends where it was clicked.
                fields[image + ".x"] = "1";
                fields[image + ".y"] = "1";
            }
            else
            {
                fields[pressed.Key] = pressed.Value;
            }

            return fields;
        }

        private Browser Send(HttpMethod method, Uri url, HttpContent content)
        {
            // At most 10 requests are made, so a redirect loop ends in an exception.
            for (int hops = 0; hops < 10; hops++)
            {
                // Disposing the request also disposes its content. Each hop therefore gets a fresh
                // request, and no content after the first.
                using (HttpRequestMessage request = new HttpRequestMessage(method, url) { Content = content })
                using (HttpResponseMessage response = _client.SendAsync(request).GetAwaiter().GetResult())
                {
                    Url = url;
                    Status = response.StatusCode;
                    // The body is read for every status, so an error page can still be checked
                    // through Has and Html.
                    Html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    int code = (int)response.StatusCode;
                    // A 3xx answer without Location is returned as the page.
                    if (code < 300 || code > 399 || response.Headers.Location == null)
                    {
                        return this;
                    }

                    // Location may be relative and is resolved against the hop that sent it.
                    url = new Uri(url, response.Headers.Location);
                    // Every followed redirect becomes a GET without a body, whatever its 3xx code.
                    method = HttpMethod.Get;
                    content = null;
                }
            }

            throw new InvalidOperationException("too many redirects from " + url);
        }

        private Dictionary<string, string> Fields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // These are the fields a browser sends: buttons, files and resets are left out, and so
            // are unchecked boxes and radios. Because the dictionary is keyed by name, a later tag
            // of the same name replaces an earlier one.
            foreach (Match input in InputTag.Matches(Html))
            {
                string name = Attr(input.Value, "name");
                string type = (Attr(input.Value, "type") ?? "text").ToLowerInvariant();
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file" || type == "reset")
                {
                    continue;
                }

                if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(input.Value, @"\schecked\b", RegexOptions.IgnoreCase))
                {
                    continue;
                }

                // A checked box without a value sends "on", as browsers do.
                fields[name] = Attr(input.Value, "value") ?? (type == "checkbox" || type == "radio" ? "on" : string.Empty);
            }

            foreach (Match select in SelectTag.Matches(Html))
            {
                string name = Attr(select.Groups[1].Value, "name");
                List<Match> options = OptionTag.Matches(select.Groups[2].Value).Cast<Match>().ToList();
                // A select with no selected option sends its first option.
                Match chosen = options.FirstOrDefault(o => Regex.IsMatch(o.Groups[1].Value, @"\bselected\b", RegexOptions.IgnoreCase))
                    ?? options.FirstOrDefault();
                if (name != null && chosen != null)
                {
                    fields[name] = Attr(chosen.Groups[1].Value, "value") ?? Decode(chosen.Groups[2].Value);
                }
            }

            foreach (Match area in TextAreaTag.Matches(Html))
            {
                string name = Attr(area.Groups[1].Value, "name");
                if (name != null)
                {
                    // A browser drops the line break that starts a text area's content.
                    fields[name] = Regex.Replace(Decode(area.Groups[2].Value), @"^\r?\n", string.Empty);
                }
            }

            return fields;
        }

        private IEnumerable<KeyValuePair<string, string>> SubmitButtons()
        {
            foreach (Match input in InputTag.Matches(Html))
            {
                string type = (Attr(input.Value, "type") ?? string.Empty).ToLowerInvariant();
                string name = Attr(input.Value, "name");
                if (type == "submit" && name != null)
                {
                    yield return new KeyValuePair<string, string>(name, Attr(input.Value, "value") ?? string.Empty);
                }
            }
        }

        private string FieldName(IEnumerable<string> names, string name)
        {
            // The given names are searched first, then every input name on the page. This way a
            // button or an unchecked box can still be named.
            string found = names.Concat(InputTag.Matches(Html).Cast<Match>().Select(m => Attr(m.Value, "name"))).FirstOrDefault(n => Matches(n, name));
            Assert(found != null, "no field " + name + " on " + Url);
            return found;
        }

        private static bool Matches(string fieldName, string name)
        {
            // WebForms joins control ids with '$'. So "txtName" matches "ctl00$Main$txtName", but
            // not "ctl00$Main$xtxtName".
            return fieldName != null && (fieldName == name || fieldName.EndsWith("$" + name, StringComparison.Ordinal));
        }

        private static string Attr(string tag, string attribute)
        {
            // Only quoted values are read. The leading \s keeps "name" from matching inside
            // "data-name".
            Match m = Regex.Match(tag, @"\s" + attribute + @"\s*=\s*(?:""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            return m.Success ? Decode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
        }

        private static string Decode(string text)
        {
            return WebUtility.HtmlDecode(text);
        }

        private void Assert(bool condition, string message)
        {
            if (!condition)
            {
                // The page is added to the message so that a failed step shows what was on screen.
                throw new InvalidOperationException(message + "\n" + Html);
            }
        }
    }
}
