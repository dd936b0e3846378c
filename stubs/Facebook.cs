// Stands in for the social network's SDK: sign-in of one local user (settings FB_USER_ID, FB_USER_NAME), graph calls answered from that user, invites answered with FB_INVITE_IDS; and its MiniJSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other
        // numbers double; text that is not JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dictionary[property.Name] = ToObject(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string text:
                    writer.WriteStringValue(text);
                    break;
                case bool flag:
                    writer.WriteBooleanValue(flag);
                    break;
                case IDictionary dictionary:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable items:
                    writer.WriteStartArray();
                    foreach (object item in items)
                        Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case float single:
                    writer.WriteRawValue(single.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case double or decimal:
                    writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
                case sbyte or byte or short or ushort or int or uint or long or ulong:
                    writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    writer.WriteStringValue(value.ToString());
                    break;
            }
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public Texture2D Texture { get; private set; }

        public static Result Json(Dictionary<string, object> answer)
        {
            return new Result { RawResult = MiniJSON.Json.Serialize(answer), ResultDictionary = answer };
        }

        public static Result Picture(int size)
        {
            return new Result { RawResult = string.Empty, Texture = new Texture2D(size, size) };
        }

        public static Result Failed(string error)
        {
            var answer = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } };
            return new Result { Error = error, RawResult = MiniJSON.Json.Serialize(answer) };
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.ToList();
        }
    }

    public static class FB
    {
        // The local user and the invite dialog's answer; the host or tests may change them.
        public static string LocalUserId { get; set; } = Setting("FB_USER_ID", "100000000000001");
        public static string LocalUserName { get; set; } = Setting("FB_USER_NAME", "Local Player");
        public static string InviteRecipientIds { get; set; } = Environment.GetEnvironmentVariable("FB_INVITE_IDS") ?? "100000000000002,100000000000003";

        private static int requestCount;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        static FB()
        {
            Engine.Resetting += delegate
            {
                IsInitialized = false;
                IsLoggedIn = false;
                AccessToken.CurrentAccessToken = null;
            };
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim();
        }

        private static List<string> Invitees()
        {
            return (InviteRecipientIds ?? string.Empty).Split(',').Select(id => id.Trim()).Where(id => id.Length > 0).ToList();
        }

        /// <summary>
        /// Initialisation finishes at once, and onInitComplete runs before Init returns. The real
        /// SDK completes later, and this stub ignores onHideUnity and authResponse.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>
        /// Only writes a log line; no app event is sent anywhere as the real SDK would do.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        /// <summary>
        /// No login dialog appears and login always succeeds for the local user. Every permission
        /// asked for is granted, or public_profile alone when none are asked for, and the callback
        /// runs before the method returns rather than after the user answers.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> granted = (permissions ?? new[] { "public_profile" }).ToList();
            IsLoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken(LocalUserId, granted);
            Debug.Log("FB: logged in as " + LocalUserName + " (" + LocalUserId + ")");
            if (callback != null)
            {
                callback(Result.Json(new Dictionary<string, object>
                {
                    { "user_id", LocalUserId },
                    { "access_token", "local-" + LocalUserId },
                    { "granted_permissions", string.Join(",", granted) }
                }));
            }
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
        }

        // Paths served: me (or the user's id) with ?fields=, me/picture, me/friends, <friend id>/picture.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Answered from local data with no network call, so the callback runs before API
            // returns. The method and formData arguments are ignored.
            Result result = Answer(query);
            if (callback != null)
                callback(result);
        }

        private static Result Answer(string query)
        {
            if (!IsLoggedIn)
                return Result.Failed("No user is logged in");
            string[] parts = query.TrimStart('/').Split(new[] { '?' }, 2);
            string[] path = parts[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var parameters = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] keyValue = pair.Split(new[] { '=' }, 2);
                    parameters[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : string.Empty;
                }
            }
            string node = path.Length > 0 && path[0] == "me" ? LocalUserId : path.Length > 0 ? path[0] : string.Empty;
            bool isUser = node == LocalUserId;
            if (!isUser && !Invitees().Contains(node))
                return Result.Failed("Unknown object " + node);
            string edge = path.Length > 1 ? path[1] : null;

            if (edge == null)
            {
                string fields;
                parameters.TryGetValue("fields", out fields);
                var answer = new Dictionary<string, object> { { "id", node } };
                if (fields == null || fields.Split(',').Contains("name"))
                    answer["name"] = isUser ? LocalUserName : FriendName(node);
                return Result.Json(answer);
            }
            if (edge == "picture")
            {
                string type;
                parameters.TryGetValue("type", out type);
                // The picture is a blank square texture of 50, 100 or 200 pixels with an empty
                // RawResult, not the person's image as the real graph returns it.
                return Result.Picture(type == "large" ? 200 : type == "small" ? 50 : 100);
            }
            if (edge == "friends" && isUser)
            {
                var friends = Invitees().Select(id => (object)new Dictionary<string, object> { { "id", id }, { "name", FriendName(id) } }).ToList();
                return Result.Json(new Dictionary<string, object>
                {
                    { "data", friends },
                    { "summary", new Dictionary<string, object> { { "total_count", (long)friends.Count } } }
                });
            }
            return Result.Failed("Unsupported path " + parts[0]);
        }

        private static string FriendName(string id)
        {
            return "Friend " + (Invitees().IndexOf(id) + 1);
        }

        // The dialog answers at once with the recipients of the setting (or those asked for); none: cancelled.
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // No dialog is shown, and filters, data and title are ignored. The callback runs
            // before AppRequest returns, where the real SDK answers only after the user closes the
            // dialog.
            List<string> recipients = (to != null ? to.ToList() : Invitees()).Except(excludeIds ?? Enumerable.Empty<string>()).ToList();
            if (maxRecipients.HasValue)
                recipients = recipients.Take(maxRecipients.Value).ToList();
            Result result;
            if (!IsInitialized)
                result = Result.Failed("The SDK is not initialized");
            else if (recipients.Count == 0)
                result = Result.Json(new Dictionary<string, object> { { "cancelled", true } });
            else
            {
                Debug.Log("FB: invite \"" + message + "\" sent to " + string.Join(",", recipients));
                result = Result.Json(new Dictionary<string, object>
                {
                    { "request", (++requestCount).ToString(CultureInfo.InvariantCulture) },
                    { "to", string.Join(",", recipients) }
                });
            }
            if (callback != null)
                callback(result);
        }
    }
}
