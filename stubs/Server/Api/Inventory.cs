// Stand-in for the CRM server: the inventory module's endpoints (server-api.md 4.4: C12 price
// levels, C13 save-upc, C14 delete-upc, C15 get-bin, C16 an item's alternates, C17 add an
// alternate) and the nested objects and stock figures its records are sent with.
// Stored shapes: an item keeps `upcs` (its barcodes), `codes`, `alternate_ids`, `category_id`,
// `brand_id` and `upc_codes` (every barcode, searchable, so a scanned code finds its item); a
// shelf has `warehouse_id`, a bin `shelf_id`; an inventory record has item_id, bin_id, lot_id,
// vendor_id; orders keep their `items` rows. Price levels, categories and brands are the
// top-level lists price_levels, inventory_categories and inventory_brands.
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    static class InventoryApi
    {
        const string Item = "inventory_item";

        public static void Map(WebApplication app, Store store)
        {
            foreach (JObject item in store.Records(Item))
                UpdateCodes(item);

            store.Presenters[Item] = item => PresentItem(store, item);
            store.Presenters["inventory"] = row => PresentStock(store, row);
            store.Presenters["inventory_bin"] = bin => PresentBin(store, bin);
            store.Presenters["inventory_shelf"] = shelf =>
            {
                shelf["warehouse"] = Raw(store, "inventory_warehouse", Store.Int(shelf["warehouse_id"]));
                shelf["bins"] = new JArray(Live(store, "inventory_bin").Where(b => Store.Int(b["shelf_id"]) == Store.Int(shelf["id"])).Select(Copy));
            };
            store.Presenters["inventory_warehouse"] = warehouse => warehouse["shelves"] = new JArray(Live(store, "inventory_shelf")
                .Where(s => Store.Int(s["warehouse_id"]) == Store.Int(warehouse["id"])).Select(Copy));
            store.Presenters["sales_order"] = order => PresentOrder(store, "sales_order", "outbound_delivery", order);
            store.Presenters["purchase_order"] = order => PresentOrder(store, "purchase_order", "inbound_delivery", order);
            store.Presenters["outbound_delivery"] = delivery => PresentDelivery(store, "sales_order", delivery);
            store.Presenters["inbound_delivery"] = delivery => PresentDelivery(store, "purchase_order", delivery);
            store.Presenters["inventory_picking"] = picking =>
            {
                picking["order"] = Raw(store, "sales_order", Store.Int(picking["order_id"]));
                FillDate(picking, "pick_at");
            };

            // C12: the price levels a client can be given (sent at module start, no body).
            app.MapPost("/api/v2/settings/inventory/price-levels/list", (HttpContext ctx) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                return Reply.Json(new JArray(store.List("price_levels").OfType<JObject>().OrderBy(l => Store.Text(l["level"]))));
            });

            // C13: create (item_id) or update (id) a UPC: upc, packaging, description, default.
            app.MapPost("/api/v2/crmobjects/inventory_item/save-upc", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                JObject item;
                JObject row;
                if (form.Int("id") > 0)
                {
                    (item, row) = FindUpc(store, form.Int("id"));
                    if (row == null)
                        return Reply.NotFound("UPC not found");
                }
                else
                {
                    item = store.FindRecord(Item, form.Int("item_id"));
                    if (item == null)
                        return Reply.NotFound("Item not found");
                    row = null;
                }
                var code = form["upc"].Trim();
                if (code.Length == 0)
                    return Reply.Error(422, "A UPC is required");
                foreach (JObject other in Live(store, Item))
                    if (Upcs(other).Any(u => u != row && Store.Text(u["upc"]) == code))
                        return Reply.Error(409, "UPC " + code + " is already used by " + Store.Text(other["title"]));

                if (row == null)
                {
                    row = new JObject
                    {
                        ["id"] = store.Records(Item).OfType<JObject>().SelectMany(Upcs).Select(u => Store.Int(u["id"])).DefaultIfEmpty(0).Max() + 1,
                        ["item_id"] = Store.Int(item["id"])
                    };
                    if (item["upcs"] is not JArray)
                        item["upcs"] = new JArray();
                    ((JArray)item["upcs"]).Add(row);
                }
                row["upc"] = code;
                row["packaging"] = form["packaging"];
                row["description"] = form["description"];
                row["default"] = form.Int("default") == 1 ? 1 : 0;
                if (Store.Int(row["default"]) == 1)
                    foreach (var other in Upcs(item).Where(u => u != row))
                        other["default"] = 0;
                SetDefaultUpc(store, item, Store.Int(user["id"]));
                return Reply.Json(row);
            });

            // C14: removes a UPC (form upc_id); a removed default leaves the item without one.
            app.MapDelete("/api/v2/crmobjects/inventory_item/delete-upc", async (HttpContext ctx) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var (item, row) = FindUpc(store, form.Int("upc_id"));
                if (row == null)
                    return Reply.NotFound("UPC not found");
                row.Remove();
                SetDefaultUpc(store, item, Store.Int(user["id"]));
                return Reply.Json(new JObject { ["message"] = "Deleted" });
            });

            // C15: the bin at a location code (letters and digits of its name, e.g. "AB1234" for
            // "A-B-12-34") inside the warehouse.
            app.MapPost("/api/v2/crmobjects/inventory_bin/get-bin", async (HttpContext ctx) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var location = LocationCode(form["location"]);
                if (location.Length == 0)
                    return Reply.Error(422, "Please enter a bin location.");
                var warehouse = store.FindRecord("inventory_warehouse", form.Int("warehouse_id"));
                if (warehouse == null)
                    return Reply.NotFound("Warehouse not found");
                var bin = Live(store, "inventory_bin").FirstOrDefault(b =>
                    WarehouseId(store, b) == Store.Int(warehouse["id"]) && LocationCode(Store.Text(b["name"])) == location);
                if (bin == null)
                    return Reply.NotFound("No bin at " + form["location"] + " in " + Store.Text(warehouse["title"]));
                return Reply.Json(store.Present("inventory_bin", bin));
            });

            // C16: the item's alternates as a list (the list query of B1; parent_id is the item).
            app.MapPost("/api/v2/crmobjects/inventory_item/alternates/{id}", async (HttpContext ctx, string id) =>
            {
                if (store.CurrentUser(ctx) == null)
                    return Reply.Unauthorized();
                var item = store.FindRecord(Item, Store.ParseInt(id));
                if (item == null)
                    return Reply.NotFound("Item not found");
                var form = await Form.Read(ctx.Request);
                form.Data.Remove("parent_id");
                form.Data.Remove("parent_type");
                var filters = form.Data["filters"] as JObject ?? new JObject();
                filters[int.MaxValue.ToString()] = new JObject
                {
                    ["property"] = "id",
                    ["operator"] = "equal",
                    ["value"] = new JArray(AlternateIds(item).Select(a => a.ToString()))
                };
                form.Data["filters"] = filters;
                return ObjectsApi.List(store, Item, form);
            });

            // C17: links alternate_id and the item as alternates of each other.
            app.MapPost("/api/v2/crmobjects/inventory_item/alternates/{id}/add", async (HttpContext ctx, string id) =>
            {
                var user = store.CurrentUser(ctx);
                if (user == null)
                    return Reply.Unauthorized();
                var form = await Form.Read(ctx.Request);
                var item = store.FindRecord(Item, Store.ParseInt(id));
                var alternate = store.FindRecord(Item, form.Int("alternate_id"));
                if (item == null || alternate == null)
                    return Reply.NotFound("Item not found");
                if (item == alternate)
                    return Reply.Error(422, "An item cannot be its own alternate");
                foreach (var (from, to) in new[] { (item, alternate), (alternate, item) })
                {
                    var ids = AlternateIds(from);
                    if (ids.Contains(Store.Int(to["id"])))
                        continue;
                    var before = string.Join(",", ids);
                    ids.Add(Store.Int(to["id"]));
                    from["alternate_ids"] = new JArray(ids);
                    from["updated_at"] = Store.Now();
                    store.LogChange(Item, Store.Int(from["id"]), "alternates", before, string.Join(",", ids), Store.Int(user["id"]));
                }
                return Reply.Json(store.Present(Item, item));
            });
        }

        // ---- items and UPCs ----

        static IEnumerable<JObject> Upcs(JObject item) => (item["upcs"] as JArray ?? new JArray()).OfType<JObject>();

        static (JObject item, JObject row) FindUpc(Store store, int id)
        {
            foreach (JObject item in Live(store, Item))
            {
                var row = Upcs(item).FirstOrDefault(u => Store.Int(u["id"]) == id);
                if (row != null)
                    return (item, row);
            }
            return (null, null);
        }

        /// <summary>After a UPC change: item.upc is the default UPC's code ("" without one).</summary>
        static void SetDefaultUpc(Store store, JObject item, int userId)
        {
            var before = Store.Text(item["upc"]);
            var upc = Store.Text(Upcs(item).FirstOrDefault(u => Store.Int(u["default"]) == 1)?["upc"]);
            item["upc"] = upc;
            item["updated_at"] = Store.Now();
            UpdateCodes(item);
            if (before != upc)
                store.LogChange(Item, Store.Int(item["id"]), "upc", before, upc, userId);
        }

        static void UpdateCodes(JObject item)
        {
            var codes = Upcs(item).Select(u => Store.Text(u["upc"])).Append(Store.Text(item["upc"])).Where(c => c.Length > 0).Distinct();
            item["upc_codes"] = string.Join(" ", codes);
        }

        static List<int> AlternateIds(JObject item) => Form.Items(item["alternate_ids"]).Select(Store.Int).Where(i => i > 0).ToList();

        /// <summary>
        /// An item as sent: its upcs and codes (never null), stock records by bin, stock totals
        /// (in stock, available, reserved = in stock − available), backorders of open sales
        /// orders, alternates, category, brand, last received date and last cost.
        /// </summary>
        static void PresentItem(Store store, JObject item)
        {
            int id = Store.Int(item["id"]);
            if (item["upcs"] is not JArray)
                item["upcs"] = new JArray();
            if (item["codes"] is not JArray)
                item["codes"] = new JArray();
            var stock = Live(store, "inventory").Where(r => Store.Int(r["item_id"]) == id).ToList();
            var rows = stock.Select(r => StockRow(store, r)).ToList();
            item["inventory"] = new JArray(rows);
            item["available_inventory"] = new JArray(rows.Where(r => Store.Int(r["available"]) > 0).Select(Copy));
            int inStock = stock.Sum(r => Store.Int(r["quantity"]));
            int available = stock.Sum(r => Store.Int(r["available"]));
            item["in_stock"] = inStock;
            item["available_stock"] = available;
            item["reserved_stock"] = inStock - available;
            item["backorder"] = Live(store, "sales_order").SelectMany(o => (o["items"] as JArray ?? new JArray()).OfType<JObject>())
                .Where(l => Store.Int(l["item_id"]) == id).Sum(l => Store.Int(l["backorder"]));
            item["alternates"] = new JArray(AlternateIds(item).Select(a => Raw(store, Item, a)).Where(a => a.Type != JTokenType.Null));
            item["category"] = Lookup(store, "inventory_categories", Store.Int(item["category_id"]));
            item["brand"] = Lookup(store, "inventory_brands", Store.Int(item["brand_id"]));

            var received = stock.Select(r => store.FindRecord("inventory_lot", Store.Int(r["lot_id"])))
                .Where(l => l != null && l["received"]?.Type == JTokenType.Boolean && (bool)l["received"])
                .Select(l => Store.Text(l["received_at"])).Where(d => Store.TryDate(d, out _))
                .OrderBy(d => d, Comparer<string>.Create(Store.Compare)).LastOrDefault();
            item["Last_received"] = received ?? Store.Text(item["created_at"]);
            var latest = stock.OrderBy(r => Store.Text(r["created_at"]), Comparer<string>.Create(Store.Compare)).ThenBy(r => Store.Int(r["id"])).LastOrDefault();
            if (latest != null)
                item["last_cost"] = latest["cost"];
        }

        // ---- stock, bins and orders ----

        static void PresentStock(Store store, JObject row)
        {
            foreach (var p in StockRow(store, row).Properties())
                row[p.Name] = p.Value;
            row["item"] = Raw(store, Item, Store.Int(row["item_id"]));
        }

        /// <summary>An inventory record with its bin (and the bin's warehouse), lot and vendor.</summary>
        static JObject StockRow(Store store, JObject record)
        {
            var row = Copy(record);
            var bin = store.FindRecord("inventory_bin", Store.Int(record["bin_id"]), true);
            if (bin != null)
            {
                var shown = Copy(bin);
                PresentBin(store, shown);
                row["bin"] = shown;
            }
            else
            {
                row["bin"] = null;
            }
            row["lot"] = Raw(store, "inventory_lot", Store.Int(record["lot_id"]));
            row["vendor"] = Raw(store, "vendor", Store.Int(record["vendor_id"]));
            return row;
        }

        static void PresentBin(Store store, JObject bin)
        {
            bin["shelf"] = Raw(store, "inventory_shelf", Store.Int(bin["shelf_id"]));
            bin["warehouse"] = Raw(store, "inventory_warehouse", WarehouseId(store, bin));
            bin["location"] = LocationCode(Store.Text(bin["name"]));
        }

        static int WarehouseId(Store store, JObject bin)
        {
            var shelf = store.FindRecord("inventory_shelf", Store.Int(bin["shelf_id"]), true);
            return shelf == null ? 0 : Store.Int(shelf["warehouse_id"]);
        }

        /// <summary>A location as its letters and digits, upper case: "a-b-12-34" → "AB1234".</summary>
        static string LocationCode(string text) => Regex.Replace(text ?? "", "[^A-Za-z0-9]", "").ToUpperInvariant();

        /// <summary>
        /// An order with each line's item and total (price × quantity − discount), the item total,
        /// its client, its delivery and its picking.
        /// </summary>
        static void PresentOrder(Store store, string slug, string deliverySlug, JObject order)
        {
            int id = Store.Int(order["id"]);
            decimal itemTotal = 0;
            var lines = new JArray();
            foreach (JObject line in (order["items"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var shown = Copy(line);
                decimal total = Number(line["price"]) * Store.Int(line["quantity"]) - Number(line["discount"]);
                shown["order_id"] = id;
                shown["total"] = total;
                shown["item"] = Raw(store, Item, Store.Int(line["item_id"]));
                itemTotal += total;
                lines.Add(shown);
            }
            order["items"] = lines;
            order["item_total"] = itemTotal;
            order["client"] = Raw(store, "client", Store.Int(order["client_id"]));
            var delivery = Live(store, deliverySlug).LastOrDefault(d => Store.Int(d["order_id"]) == id);
            order["delivery"] = delivery == null ? null : FillDate(Copy(delivery), "ship_date");
            order["delivery_id"] = delivery == null ? 0 : Store.Int(delivery["id"]);
            var picking = slug == "sales_order" ? Live(store, "inventory_picking").LastOrDefault(p => Store.Int(p["order_id"]) == id) : null;
            order["picking"] = picking == null ? null : FillDate(Copy(picking), "pick_at");
        }

        static void PresentDelivery(Store store, string orderSlug, JObject delivery)
        {
            delivery["order"] = Raw(store, orderSlug, Store.Int(delivery["order_id"]));
            delivery["vendor"] = Raw(store, "vendor", Store.Int(delivery["vendor_id"]));
            FillDate(delivery, "ship_date");
        }

        // ---- helpers ----

        static IEnumerable<JObject> Live(Store store, string slug) => store.Records(slug).OfType<JObject>().Where(r => !Store.IsDeleted(r));

        static JObject Copy(JObject record) => (JObject)record.DeepClone();

        /// <summary>A related record as stored (no nested objects of its own), or null.</summary>
        static JToken Raw(Store store, string slug, int id)
        {
            var record = id > 0 ? store.FindRecord(slug, id, true) : null;
            return record == null ? JValue.CreateNull() : Copy(record);
        }

        static JToken Lookup(Store store, string list, int id)
        {
            var row = store.List(list).OfType<JObject>().FirstOrDefault(x => Store.Int(x["id"]) == id);
            return row == null ? JValue.CreateNull() : Copy(row);
        }

        /// <summary>The app reads this date as a non-null DateTime: created_at stands in for a missing one.</summary>
        static JObject FillDate(JObject record, string key)
        {
            if (!Store.TryDate(Store.Text(record[key]), out _))
                record[key] = record["created_at"];
            return record;
        }

        static decimal Number(JToken token)
        {
            return decimal.TryParse(Store.Text(token), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : 0;
        }
    }
}
