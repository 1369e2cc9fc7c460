// Stand-in for the CRM server: the customer app's appointment, invoice and location endpoints
// (server-api.md section 5: D26 appointment slots, D15 reserve, D16 take payment, D17 cancel;
// D25 invoices, D18 invoice payment; D24 locations).
// Data: `abundance_appointment_hours` ({slot_minutes, days:[{day (0 = Sunday), open, close}]},
// "HH:mm" local times: the bookable hours), `abundance_appointment` records (bookings:
// abundance_user_id, starts_at/ends_at in UTC, cancelled_at once cancelled),
// `abundance_appointment_payments`, `invoice` records (abundance_user_id, due_at, total, items),
// `invoice_payments` (invoice_id, amount), `abundance_location` records (hours as "HH:mm").
// Free slots are the bookable hours' slots still ahead that no live booking overlaps; an invoice's
// balance is its total less its payments, and it is paid when nothing is left (its stored is_paid
// follows, which the member's unpaid count reads). Card payments arrive as a card token made by the
// app; the stand-in takes any non-empty token as a paid charge.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Server
{
    static class BillingApi
    {
        const string Base = "/api/v2/mobile/abundance";

        public static void Map(WebApplication app, Store store)
        {
            store.Presenters["invoice"] = invoice => PresentInvoice(store, invoice);
            store.Presenters["abundance_location"] = PresentLocation;
            foreach (JObject invoice in store.Records("invoice"))
                invoice["is_paid"] = Balance(store, invoice) <= 0;

            // D26: user-token, start, end (yyyy-MM-dd, the visible dates) → the free slots and the
            // member's bookings of those dates.
            app.MapGet(Base + "/appointments", (HttpContext ctx) =>
            {
                var query = Form.Query(ctx.Request);
                var user = CustomerApi.FindByToken(store, query["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                if (!DateTime.TryParseExact(query["start"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var first))
                    first = DateTime.Today;
                if (!DateTime.TryParseExact(query["end"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var last))
                    last = first.AddDays(6);

                var blocks = new JArray();
                foreach (var slot in FreeSlots(store, first, last))
                    blocks.Add(new JObject { ["start"] = LocalText(slot.Item1), ["end"] = LocalText(slot.Item2) });
                var appointments = new JArray();
                foreach (var booking in Bookings(store).Where(b => Store.Int(b["abundance_user_id"]) == Store.Int(user["id"])))
                {
                    var start = Start(booking);
                    if (start.Date >= first && start.Date <= last)
                        appointments.Add(store.Present("abundance_appointment", booking));
                }
                return Reply.Json(new JObject { ["blocks"] = blocks, ["appointments"] = appointments });
            });

            // D15: user-token, start, end (local "yyyy-MM-dd HH:mm:00") → the booking; only when the
            // module takes no payment.
            app.MapPost(Base + "/appointments/reserve-appointment", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = CustomerApi.FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                if (AppointmentSetting(store, "payment_required") == "1")
                    return Reply.Error(422, "Payment is required to book this appointment.");
                return Book(store, user, form, null);
            });

            // D16: payment-token, user-token, start, end → a payment of the module's payment_amount
            // and the booking.
            app.MapPost(Base + "/appointments/take-payment", async (HttpContext ctx) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = CustomerApi.FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                if (form["payment-token"].Length == 0)
                    return Reply.Error(422, "The payment could not be taken.");
                return Book(store, user, form, form["payment-token"]);
            });

            // D17: user-token → the member's booking is cancelled and its slot is free again.
            app.MapPost(Base + "/appointments/cancel-appointment/{uuid}", async (HttpContext ctx, string uuid) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = CustomerApi.FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                var booking = Bookings(store).FirstOrDefault(b =>
                    Store.Text(b["uuid"]) == uuid && Store.Int(b["abundance_user_id"]) == Store.Int(user["id"]));
                if (booking == null)
                    return Reply.NotFound("Appointment not found");
                booking["cancelled_at"] = Store.Now();
                booking["updated_at"] = Store.Now();
                return Reply.Json(new JObject { ["message"] = "Appointment cancelled" });
            });

            // D25: user-token, show-paid=0|1 → the member's invoices (unpaid only unless show-paid).
            app.MapGet(Base + "/invoices", (HttpContext ctx) =>
            {
                var query = Form.Query(ctx.Request);
                var user = CustomerApi.FindByToken(store, query["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                bool showPaid = query.Int("show-paid") == 1;
                var result = new JArray();
                foreach (var invoice in store.Records("invoice").OfType<JObject>()
                    .Where(i => !Store.IsDeleted(i) && Store.Int(i["abundance_user_id"]) == Store.Int(user["id"]))
                    .OrderBy(i => Store.Text(i["due_at"]), StringComparer.Ordinal))
                {
                    if (showPaid || Balance(store, invoice) > 0)
                        result.Add(store.Present("invoice", invoice));
                }
                return Reply.Json(result);
            });

            // D18: payment-token, user-token → the balance is paid in full; the paid invoice.
            app.MapPost(Base + "/invoices/{id}/take-payment", async (HttpContext ctx, string id) =>
            {
                var form = await Form.Read(ctx.Request);
                var user = CustomerApi.FindByToken(store, form["user-token"]);
                if (user == null)
                    return Reply.NotFound("User not found");
                var invoice = store.FindRecord("invoice", Store.ParseInt(id));
                if (invoice == null || Store.Int(invoice["abundance_user_id"]) != Store.Int(user["id"]))
                    return Reply.NotFound("Invoice not found");
                if (form["payment-token"].Length == 0)
                    return Reply.Error(422, "The payment could not be taken.");
                double balance = Balance(store, invoice);
                if (balance <= 0)
                    return Reply.Error(422, "This invoice has already been paid.");

                var payments = store.List("invoice_payments");
                payments.Add(new JObject
                {
                    ["id"] = Store.NextId(payments),
                    ["invoice_id"] = Store.Int(invoice["id"]),
                    ["abundance_user_id"] = Store.Int(user["id"]),
                    ["amount"] = balance,
                    ["payment_token"] = form["payment-token"],
                    ["created_at"] = Store.Now()
                });
                invoice["is_paid"] = Balance(store, invoice) <= 0;
                invoice["updated_at"] = Store.Now();
                return Reply.Json(store.Present("invoice", invoice));
            });

            // D24: every location, no token.
            app.MapGet(Base + "/locations", () =>
                Reply.Json(new JArray(store.Records("abundance_location").OfType<JObject>()
                    .Where(l => !Store.IsDeleted(l)).Select(l => store.Present("abundance_location", l)))));
        }

        // ---- appointments ----

        static string AppointmentSetting(Store store, string key)
        {
            var module = (store.Map("abundance_config")["modules"] as JArray ?? new JArray()).OfType<JObject>()
                .FirstOrDefault(m => Store.Text(m["slug"]) == "appointments");
            return module == null ? "" : Store.Text(module["settings"]?[key]);
        }

        /// <summary>The live (not cancelled) bookings.</summary>
        static IEnumerable<JObject> Bookings(Store store)
        {
            return store.Records("abundance_appointment").OfType<JObject>()
                .Where(b => !Store.IsDeleted(b) && string.IsNullOrEmpty(Store.Text(b["cancelled_at"])));
        }

        static DateTime Start(JObject booking)
        {
            Store.TryDate(Store.Text(booking["starts_at"]), out var utc);
            return utc.ToLocalTime();
        }

        static DateTime End(JObject booking)
        {
            Store.TryDate(Store.Text(booking["ends_at"]), out var utc);
            return utc.ToLocalTime();
        }

        /// <summary>Every slot of the bookable hours on the dates first..last (local times).</summary>
        static IEnumerable<Tuple<DateTime, DateTime>> Slots(Store store, DateTime first, DateTime last)
        {
            var hours = store.Map("abundance_appointment_hours");
            int minutes = Math.Max(5, Store.Int(hours["slot_minutes"]));
            var days = (hours["days"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            for (var day = first.Date; day <= last.Date; day = day.AddDays(1))
            {
                foreach (var window in days.Where(d => Store.Int(d["day"]) == (int)day.DayOfWeek))
                {
                    TimeSpan.TryParse(Store.Text(window["open"]), CultureInfo.InvariantCulture, out var open);
                    TimeSpan.TryParse(Store.Text(window["close"]), CultureInfo.InvariantCulture, out var close);
                    for (var start = day + open; start.AddMinutes(minutes) <= day + close; start = start.AddMinutes(minutes))
                        yield return Tuple.Create(start, start.AddMinutes(minutes));
                }
            }
        }

        /// <summary>The slots still ahead that no live booking overlaps.</summary>
        static IEnumerable<Tuple<DateTime, DateTime>> FreeSlots(Store store, DateTime first, DateTime last)
        {
            var taken = Bookings(store).Select(b => Tuple.Create(Start(b), End(b))).ToList();
            var now = DateTime.Now;
            return Slots(store, first, last).Where(s => s.Item1 > now && !taken.Any(t => t.Item1 < s.Item2 && s.Item1 < t.Item2));
        }

        /// <summary>
        /// Books the free slot start..end for the member; with a payment token, records the
        /// module's payment_amount as paid for it first.
        /// </summary>
        static Reply Book(Store store, JObject user, Form form, string paymentToken)
        {
            if (!Store.TryDate(form["start"], out var startUtc) || !Store.TryDate(form["end"], out var endUtc))
                return Reply.Error(422, "The appointment time is not valid.");
            var start = startUtc.ToLocalTime();
            var end = endUtc.ToLocalTime();
            if (!FreeSlots(store, start.Date, start.Date).Any(s => s.Item1 == start && s.Item2 == end))
                return Reply.Error(422, "This appointment time is not available.");

            var booking = new JObject
            {
                ["uuid"] = Guid.NewGuid().ToString(),
                ["title"] = "Appointment",
                ["name"] = "Appointment",
                ["description"] = Store.Text(user["first_name"]) + " " + Store.Text(user["last_name"]),
                ["abundance_user_id"] = Store.Int(user["id"]),
                ["starts_at"] = Store.IsoUtc(startUtc),
                ["ends_at"] = Store.IsoUtc(endUtc),
                ["cancelled_at"] = null
            };
            store.AddRecord("abundance_appointment", booking, 0);

            if (paymentToken != null)
            {
                double.TryParse(AppointmentSetting(store, "payment_amount"), NumberStyles.Float, CultureInfo.InvariantCulture, out var amount);
                var payments = store.List("abundance_appointment_payments");
                payments.Add(new JObject
                {
                    ["id"] = Store.NextId(payments),
                    ["abundance_appointment_id"] = Store.Int(booking["id"]),
                    ["abundance_user_id"] = Store.Int(user["id"]),
                    ["amount"] = amount,
                    ["payment_token"] = paymentToken,
                    ["created_at"] = Store.Now()
                });
            }
            return Reply.Json(store.Present("abundance_appointment", booking));
        }

        /// <summary>A local time as the app reads a slot (no zone: the device's own clock).</summary>
        static string LocalText(DateTime local)
        {
            return local.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
        }

        // ---- invoices ----

        /// <summary>The total less the invoice's payments, to the cent.</summary>
        static double Balance(Store store, JObject invoice)
        {
            int id = Store.Int(invoice["id"]);
            double paid = store.List("invoice_payments").OfType<JObject>()
                .Where(p => Store.Int(p["invoice_id"]) == id).Sum(p => Number(p["amount"]));
            return Math.Round(Number(invoice["total"]) - paid, 2);
        }

        static double Number(JToken token)
        {
            double.TryParse(Store.Text(token), NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
            return value;
        }

        static void PresentInvoice(Store store, JObject invoice)
        {
            double balance = Balance(store, invoice);
            invoice["balance"] = balance;
            invoice["is_paid"] = balance <= 0;
            invoice["is_overdue"] = balance > 0 && Store.Text(invoice["due_at"]).Length > 0 &&
                string.CompareOrdinal(Store.Text(invoice["due_at"]), DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)) < 0;
            var items = new JArray((invoice["items"] as JArray ?? new JArray()).OfType<JObject>().OrderBy(i => Store.Int(i["sort_order"])));
            invoice["items"] = items;
        }

        // ---- locations ----

        /// <summary>Opening hours are stored as "HH:mm"; the app reads full local date-times.</summary>
        static void PresentLocation(JObject location)
        {
            foreach (JObject hour in (location["hours"] as JArray ?? new JArray()).OfType<JObject>())
            {
                foreach (var key in new[] { "open", "close" })
                {
                    if (TimeSpan.TryParse(Store.Text(hour[key]), CultureInfo.InvariantCulture, out var time))
                        hour[key] = LocalText(DateTime.Today + time);
                }
            }
            if (location["hours"] is not JArray)
                location["hours"] = new JArray();
        }
    }
}
