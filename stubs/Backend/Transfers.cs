// Stand-in for the platform's transfer service and its object storage (see BackendServer.cs): the
// transfer routes hand out addresses on the storage routes, which speak the multipart upload
// protocol and serve byte ranges. Objects and pending parts are kept in memory.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn
{
    public partial class BackendServer
    {
        private readonly ConcurrentDictionary<string, (byte[] Bytes, DateTime LastModified)> objects = new ConcurrentDictionary<string, (byte[], DateTime)>();
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<int, (byte[] Bytes, string ETag)>> uploads = new ConcurrentDictionary<string, ConcurrentDictionary<int, (byte[], string)>>();

        private static IResult Address(string url)
        {
            return Json(new { url });
        }

        private static IResult Xml(XElement element)
        {
            return Results.Content(element.ToString(), "application/xml");
        }

        partial void MapTransfers()
        {
            string Storage(HttpContext context) => BaseUrl + "/storage/" + Uri.EscapeDataString((string)context.Request.RouteValues["key"]);

            app.MapGet("/transfer/presign-upload/init/{key}", Signed((context, caller) =>
                Task.FromResult(Address(Storage(context) + "?uploads"))));
            app.MapGet("/transfer/presign-upload/part/{key}/{uploadId}/{partNumber}", Signed((context, caller) =>
                Task.FromResult(Address($"{Storage(context)}?partNumber={context.Request.RouteValues["partNumber"]}&uploadId={context.Request.RouteValues["uploadId"]}"))));
            app.MapGet("/transfer/presign-upload/complete/{key}/{uploadId}", Signed((context, caller) =>
                Task.FromResult(Address($"{Storage(context)}?uploadId={context.Request.RouteValues["uploadId"]}"))));
            app.MapGet("/transfer/presign-upload/abort/{key}/{uploadId}", Signed((context, caller) =>
            {
                // The upload is dropped as soon as the abort address is handed out, whereas S3
                // drops it only when DELETE is sent to that address.
                uploads.TryRemove((string)context.Request.RouteValues["uploadId"], out _);
                return Task.FromResult(Address($"{Storage(context)}?uploadId={context.Request.RouteValues["uploadId"]}"));
            }));
            app.MapGet("/transfer/file/{key}/presign-download", Signed((context, caller) =>
                Task.FromResult(Address(Storage(context)))));
            app.MapGet("/transfer/file/{key}/details", Signed((context, caller) =>
                Task.FromResult(objects.TryGetValue((string)context.Request.RouteValues["key"], out var stored)
                    ? Json(new { contentLength = stored.Bytes.LongLength, contentType = "application/octet-stream", lastModified = stored.LastModified })
                    : Results.NotFound())));

            app.MapPost("/storage/{key}", async (string key, HttpRequest request) =>
            {
                if (request.Query.ContainsKey("uploads"))
                {
                    string uploadId = Guid.NewGuid().ToString("N");
                    uploads[uploadId] = new ConcurrentDictionary<int, (byte[], string)>();
                    return Xml(new XElement("InitiateMultipartUploadResult", new XElement("Bucket", "stand-in"), new XElement("Key", key), new XElement("UploadId", uploadId)));
                }

                if (!uploads.TryGetValue(request.Query["uploadId"].ToString(), out var parts))
                    return Results.NotFound();
                XElement complete = XElement.Parse(await new StreamReader(request.Body).ReadToEndAsync());
                var listed = complete.Elements("Part").Select(p => ((int)p.Element("PartNumber"), (string)p.Element("ETag"))).ToList();
                // Parts are checked only for number and ETag, whereas S3 also refuses a list not
                // in ascending part order and any part but the last under 5 MiB.
                if (listed.Any(p => !parts.TryGetValue(p.Item1, out var part) || part.ETag != p.Item2))
                    return Results.BadRequest();

                byte[] joined = listed.SelectMany(p => parts[p.Item1].Bytes).ToArray();
                objects[key] = (joined, DateTime.UtcNow);
                uploads.TryRemove(request.Query["uploadId"].ToString(), out _);
                // This ETag is the MD5 of the joined bytes, whereas S3 gives a multipart object an
                // ETag built from the parts' MD5 digests and followed by a dash and the part
                // count.
                string etag = ETag(joined);
                return Xml(new XElement("CompleteMultipartUploadResult", new XElement("Location", BaseUrl + "/storage/" + key), new XElement("Bucket", "stand-in"), new XElement("Key", key), new XElement("ETag", etag)));
            });

            app.MapPut("/storage/{key}", async (HttpContext context) =>
            {
                if (!uploads.TryGetValue(context.Request.Query["uploadId"].ToString(), out var parts))
                    return Results.NotFound();
                var body = new MemoryStream();
                await context.Request.Body.CopyToAsync(body);
                string etag = ETag(body.ToArray());
                parts[int.Parse(context.Request.Query["partNumber"])] = (body.ToArray(), etag);
                context.Response.Headers.ETag = etag;
                return Results.Ok();
            });

            app.MapGet("/storage/{key}", (string key) =>
            {
                if (!objects.TryGetValue(key, out var stored))
                    return Results.NotFound();
                return Results.Bytes(stored.Bytes, "application/octet-stream", enableRangeProcessing: true);
            });
        }

        private static string ETag(byte[] bytes)
        {
            return "\"" + Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant() + "\"";
        }
    }
}
