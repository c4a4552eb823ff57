// Stand-in backend: the forms API (/api/forms/v1): a submitted form is kept with ids and dates and
// can be read back by connection id and form type.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class FormRoutes
    {
        const string Base = "/api/forms/v1";

        public static void Map(WebApplication app)
        {
            app.MapPost(Base + "/", Submit);
            app.MapGet(Base + "/{connectionId}/{formType}", Get);
        }

        static JsonNode Member(JsonObject obj, string name) =>
            obj.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

        /// <summary>
        /// F1: needs a connection id and at least one item; answers 201 with the stored form.
        /// </summary>
        static async Task<IResult> Submit(HttpRequest request)
        {
            var form = await Json.ReadAsync<JsonObject>(request).ConfigureAwait(false);
            if (form == null || string.IsNullOrWhiteSpace(Member(form, "connectionId")?.ToString()))
            {
                return Results.BadRequest("A connection id is required.");
            }

            if (Member(form, "items") is not JsonArray items || items.Count == 0)
            {
                return Results.BadRequest("At least one form item is required.");
            }

            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var now = Json.Iso(DateTime.UtcNow);
                var id = state.NewId();
                var stored = (JsonObject)form.DeepClone();
                stored["id"] = id;
                stored["createdDateTime"] = now;
                stored["modifiedDateTime"] = now;
                foreach (var item in ((JsonArray)Member(stored, "items")).OfType<JsonObject>())
                {
                    item["id"] = state.NewId();
                    item["formId"] = id;
                    item["createdDateTime"] = now;
                    item["modifiedDateTime"] = now;
                }

                state.Forms.Add(stored);
                return Json.Status(201, stored);
            }
        }

        /// <summary>
        /// F2: the forms for the connection id and form type (its number or name as sent).
        /// </summary>
        static IResult Get(string connectionId, string formType)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var forms = state.Forms.Where(f => string.Equals(Member(f, "connectionId")?.ToString(), connectionId, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Member(f, "formType")?.ToString(), formType, StringComparison.OrdinalIgnoreCase))
                    .Select(f => f.DeepClone()).ToArray();
                return Json.Ok(forms);
            }
        }
    }
}
