/*
 * Reads and writes countries, states, regions and content locations through the static DataAccess
 * helper, turning each row into an entity with a reader delegate. Most queries are a shared column
 * constant followed by a WHERE or ORDER clause, so each reader must match its constant's columns.
 * Region saves and batch content-location saves run inside a TransactionScope, so a parent row and
 * its child rows are written as one unit. A content location ties a content item to a country,
 * region or state, and it may exclude that place. GetGeoLocation folds a list of them into country
 * flag masks, and the id helpers give unsaved locations ids of zero or below, which
 * SaveContentLocation inserts as new rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Countries, states, regions and the locations of content.
    /// </summary>
    public class LocationService
    {
        /// <summary>
        /// Each column constant ends at FROM so callers can append WHERE and ORDER BY, and its
        /// column order and names must match the reader it is used with.
        /// </summary>
        private const string ContentLocationColumns =
            "SELECT content_location_id, site_id, content_type_id, content_id, location_type_id, location_id, exclude, enabled FROM content_location";

        /// <summary>
        /// Read by ReadCountry; the four flag columns also feed the per-country bits that
        /// GetGeoLocation combines.
        /// </summary>
        private const string CountryColumns = "SELECT country_id, country_name, culture_name, flag1, flag2, flag3, flag4 FROM country";

        /// <summary>
        /// Read by ReadRegion. site_id can be NULL, which marks a region shared by all sites.
        /// </summary>
        private const string RegionColumns =
            "SELECT region_id, site_id, region_name, description, region_type_id, enabled, flag1, flag2, flag3, flag4 FROM region";

        #region Countries and states

        /// <summary>
        /// All countries, whatever their state, sorted by name.
        /// </summary>
        public CountryCollection GetCountries()
        {
            CountryCollection countries = new CountryCollection();
            countries.AddRange(DataAccess.Query(CountryColumns + " ORDER BY country_name", null, ReadCountry));
            return countries;
        }

        /// <summary>
        /// The country, or null.
        /// </summary>
        public Country GetCountry(int countryId)
        {
            // QuerySingle yields null when no row matches, and callers such as GetLocationName
            // rely on that.
            return DataAccess.QuerySingle(CountryColumns + " WHERE country_id = @countryId", new { countryId }, ReadCountry);
        }

        /// <summary>
        /// The country of the ISO code (e.g. US), or null.
        /// </summary>
        public Country GetCountryByIsoCode(string isoCode)
        {
            // iso_code is used only in the filter; it is not among the columns read, so the
            // returned Country does not carry it.
            return DataAccess.QuerySingle(CountryColumns + " WHERE iso_code = @isoCode", new { isoCode }, ReadCountry);
        }

        /// <summary>
        /// Only the name and culture name are written. Flags and any other columns keep their
        /// stored values, and an unknown Id changes no row.
        /// </summary>
        public void SaveCountry(Country country)
        {
            DataAccess.Execute(
                "UPDATE country SET country_name = @name, culture_name = @cultureName WHERE country_id = @id",
                new { id = country.Id, name = country.Name, cultureName = country.CultureName });
        }

        /// <summary>
        /// Only enabled states across every country, by name; GetState below does not filter on
        /// enabled.
        /// </summary>
        public StateCollection GetStates()
        {
            StateCollection states = new StateCollection();
            states.AddRange(DataAccess.Query("SELECT state_id, country_id, state_name, flag1 FROM state WHERE enabled ORDER BY state_name", null, ReadState));
            return states;
        }

        /// <summary>
        /// The state, or null.
        /// </summary>
        public State GetState(int stateId)
        {
            // Returns a state even if it is disabled, so ids from older content locations still
            // resolve to a name.
            return DataAccess.QuerySingle("SELECT state_id, country_id, state_name, flag1 FROM state WHERE state_id = @stateId", new { stateId }, ReadState);
        }

        #endregion

        #region Regions

        /// <summary>
        /// A page (1-based pageIndex) of the site's regions and the regions of all sites.
        /// </summary>
        public RegionCollection GetAllRegionsForSite(int siteId, int pageSize, int pageIndex, string sortExpression, string sortOrder)
        {
            // Rows whose site_id is NULL are shared regions, so they appear for every site
            // alongside that site's own.
            return GetRegions("(site_id = @siteId OR site_id IS NULL)", siteId, pageSize, pageIndex, sortExpression, sortOrder);
        }

        /// <summary>
        /// A page (1-based pageIndex) of the site's own regions.
        /// </summary>
        public RegionCollection GetRegionsList(int siteId, int pageSize, int pageIndex, string sortExpression, string sortOrder)
        {
            // Unlike the overload above, shared regions with a NULL site_id are left out.
            return GetRegions("site_id = @siteId", siteId, pageSize, pageIndex, sortExpression, sortOrder);
        }

        /// <summary>
        /// The region, or null.
        /// </summary>
        public Region GetRegionById(int regionId)
        {
            // GetRegion and GetLocationName reach regions through this lookup.
            return DataAccess.QuerySingle(RegionColumns + " WHERE region_id = @regionId", new { regionId }, ReadRegion);
        }

        /// <summary>
        /// Every location row of the region, enabled or not, in insertion order.
        /// </summary>
        public RegionLocationCollection GetLocationsForRegionId(int regionId)
        {
            RegionLocationCollection locations = new RegionLocationCollection();
            locations.AddRange(DataAccess.Query(
                "SELECT region_location_id, region_id, location_id, enabled FROM region_location WHERE region_id = @regionId ORDER BY region_location_id",
                new { regionId },
                r => new RegionLocation
                {
                    Id = r.Get<int>("region_location_id"),
                    RegionId = r.Get<int>("region_id"),
                    LocationId = r.Get<int>("location_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return locations;
        }

        /// <summary>
        /// Adds (Id 0) or updates the region, and makes the given locations its locations.
        /// </summary>
        public void SaveRegionInformation(Region region, RegionLocationCollection locations)
        {
            // One argument object serves both the UPDATE and the INSERT; each statement uses only
            // the names it needs.
            var args = new
            {
                id = region.Id,
                siteId = region.SiteId,
                name = region.Name,
                description = region.Description,
                type = (int)region.Type,
                enabled = region.Enabled,
                flag1 = region.Flag1,
                flag2 = region.Flag2,
                flag3 = region.Flag3,
                flag4 = region.Flag4
            };
            // The region row, the delete and the re-inserts commit together only when Complete is
            // reached, and disposing the scope without it rolls the work back.
            using (TransactionScope scope = new TransactionScope())
            {
                // Any Id of 0 or below is treated as new. An update leaves site_id and
                // region_type_id as stored, so only an insert sets them.
                if (region.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE region SET region_name = @name, description = @description, enabled = @enabled, flag1 = @flag1, flag2 = @flag2, " +
                        "flag3 = @flag3, flag4 = @flag4 WHERE region_id = @id",
                        args);
                }
                else
                {
                    // RETURNING gives the generated key, which is written back so the location
                    // rows below can point at it.
                    region.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO region (site_id, region_name, description, region_type_id, enabled, flag1, flag2, flag3, flag4) " +
                        "VALUES (@siteId, @name, @description, @type, @enabled, @flag1, @flag2, @flag3, @flag4) RETURNING region_id",
                        args);
                }

                // The region's locations are replaced, not merged. All old rows are removed, and
                // each given location gets a new id, so ids held from an earlier read go stale.
                DataAccess.Execute("DELETE FROM region_location WHERE region_id = @regionId", new { regionId = region.Id });
                foreach (RegionLocation location in locations)
                {
                    // Each passed-in location object is updated in place with its region and new
                    // id, so the caller's collection reflects what was stored.
                    location.RegionId = region.Id;
                    location.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO region_location (region_id, location_id, enabled) VALUES (@regionId, @locationId, @enabled) RETURNING region_location_id",
                        new { regionId = region.Id, locationId = location.LocationId, enabled = location.Enabled });
                }

                // Without this call the scope rolls back on dispose, even when no exception was
                // thrown.
                scope.Complete();
            }
        }

        /// <summary>
        /// The content items shown in the location.
        /// </summary>
        public ContentLocationCollection GetContentLocations(LocationType locationType, int locationId)
        {
            // Only four columns are read, so SiteId, ContentType, Exclude and Enabled keep their
            // default values on these objects. Use the content-based overload when those fields
            // matter.
            ContentLocationCollection locations = new ContentLocationCollection();
            locations.AddRange(DataAccess.Query(
                "SELECT content_location_id, content_id, location_type_id, location_id FROM content_location " +
                "WHERE location_type_id = @locationType AND location_id = @locationId ORDER BY content_location_id",
                new { locationType = (int)locationType, locationId },
                r => new ContentLocation
                {
                    Id = r.Get<int>("content_location_id"),
                    ContentId = r.Get<int>("content_id"),
                    LocationType = (LocationType)r.Get<int>("location_type_id"),
                    LocationId = r.Get<int>("location_id")
                }));
            return locations;
        }

        #endregion

        #region Readers

        private static RegionCollection GetRegions(string where, int siteId, int pageSize, int pageIndex, string sortExpression, string sortOrder)
        {
            // "type" sorts by region_type_id and "description" by description. Any other value,
            // null included, sorts by region_name.
            string sortColumn = sortExpression == "type" ? "region_type_id" : sortExpression == "description" ? "description" : "region_name";
            // Only "desc", in any letter case, gives a descending sort; anything else is
            // ascending.
            string order = string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            RegionCollection regions = new RegionCollection();
            // region_id is a tie-breaker, so rows with equal sort values keep a stable order
            // across pages. With pageIndex 3 and pageSize 20 the offset is 40, and a pageIndex of
            // 0 or less is treated as page 1, offset 0.
            regions.AddRange(DataAccess.Query(
                RegionColumns + " WHERE " + where + " ORDER BY " + sortColumn + " " + order + ", region_id OFFSET @offset LIMIT @pageSize",
                new { siteId, pageSize, offset = Math.Max(pageIndex - 1, 0) * pageSize },
                ReadRegion));
            // The total counts every matching row, not just this page, so callers can work out the
            // number of pages.
            regions.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM region WHERE " + where, new { siteId }));
            return regions;
        }

        /// <summary>
        /// Columns come from CountryColumns and must match its names.
        /// </summary>
        private static Country ReadCountry(IDataRecord record)
        {
            return new Country
            {
                Id = record.Get<int>("country_id"),
                Name = record.Get<string>("country_name"),
                CultureName = record.Get<string>("culture_name"),
                Flag1 = record.Get<long>("flag1"),
                Flag2 = record.Get<long>("flag2"),
                Flag3 = record.Get<long>("flag3"),
                Flag4 = record.Get<long>("flag4")
            };
        }

        private static State ReadState(IDataRecord record)
        {
            return new State { Id = record.Get<int>("state_id"), CountryId = record.Get<int>("country_id"), Name = record.Get<string>("state_name"), Flag1 = record.Get<long>("flag1") };
        }

        /// <summary>
        /// SiteId is nullable because shared regions store NULL there.
        /// </summary>
        private static Region ReadRegion(IDataRecord record)
        {
            return new Region
            {
                Id = record.Get<int>("region_id"),
                SiteId = record.Get<int?>("site_id"),
                Name = record.Get<string>("region_name"),
                Description = record.Get<string>("description"),
                Type = (RegionType)record.Get<int>("region_type_id"),
                Enabled = record.Get<bool>("enabled"),
                Flag1 = record.Get<long>("flag1"),
                Flag2 = record.Get<long>("flag2"),
                Flag3 = record.Get<long>("flag3"),
                Flag4 = record.Get<long>("flag4")
            };
        }

        #endregion

        /// <summary>
        /// The content item's locations.
        /// </summary>
        public ContentLocationCollection GetContentLocations(ContentType contentType, int contentId)
        {
            // Full rows, including exclusions and disabled entries, in insertion order.
            ContentLocationCollection locations = new ContentLocationCollection();
            locations.AddRange(DataAccess.Query(
                ContentLocationColumns + " WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY content_location_id",
                new { contentType = (int)contentType, contentId },
                ReadContentLocation));
            return locations;
        }

        /// <summary>
        /// Adds (Id 0) or updates the content location.
        /// </summary>
        public void SaveContentLocation(ContentLocation contentLocation)
        {
            // Shared by both statements below, like the argument object in SaveRegionInformation.
            object args = new
            {
                id = contentLocation.Id,
                siteId = contentLocation.SiteId,
                contentType = (int)contentLocation.ContentType,
                contentId = contentLocation.ContentId,
                locationType = (int)contentLocation.LocationType,
                locationId = contentLocation.LocationId,
                exclude = contentLocation.Exclude,
                enabled = contentLocation.Enabled
            };
            // Zero and negative ids, such as those from GetContentLocationMinId and
            // CloneContentLocations, both take the insert path, and the stored key replaces them
            // on the object.
            if (contentLocation.Id <= 0)
            {
                contentLocation.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO content_location (site_id, content_type_id, content_id, location_type_id, location_id, exclude, enabled) " +
                    "VALUES (@siteId, @contentType, @contentId, @locationType, @locationId, @exclude, @enabled) RETURNING content_location_id",
                    args);
            }
            else
            {
                // An update changes only the location, exclude and enabled columns. The site,
                // content type and content id stay as first inserted.
                DataAccess.Execute(
                    "UPDATE content_location SET location_type_id = @locationType, location_id = @locationId, exclude = @exclude, enabled = @enabled " +
                    "WHERE content_location_id = @id",
                    args);
            }
        }

        /// <summary>
        /// Saves the content item's changed locations (given to it) and deletes the deleted ones, in one transaction; either list may be null.
        /// </summary>
        public void SaveContentLocations(ContentType contentType, int contentId, ContentLocationCollection updatedLocations, ContentLocationCollection deletedLocations)
        {
            // Deletes run before saves, inside one scope, so a failure in either part rolls back
            // both if the scope is not completed.
            using (TransactionScope scope = new TransactionScope())
            {
                // A null list is replaced by an empty collection, so it adds nothing to the work.
                foreach (ContentLocation location in deletedLocations ?? new ContentLocationCollection())
                {
                    DeleteContentLocation(location.Id);
                }

                foreach (ContentLocation location in updatedLocations ?? new ContentLocationCollection())
                {
                    // The content type and id passed in override whatever the location objects
                    // held, so every saved row belongs to this content item.
                    location.ContentType = contentType;
                    location.ContentId = contentId;
                    SaveContentLocation(location);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Deleting an id that does not exist affects no row and raises no error from the SQL
        /// itself.
        /// </summary>
        public void DeleteContentLocation(int contentLocationId)
        {
            DataAccess.Execute("DELETE FROM content_location WHERE content_location_id = @contentLocationId", new { contentLocationId });
        }

        /// <summary>
        /// Columns come from ContentLocationColumns; site_id is read as a non-nullable int here,
        /// unlike the region reader.
        /// </summary>
        private static ContentLocation ReadContentLocation(IDataRecord record)
        {
            return new ContentLocation
            {
                Id = record.Get<int>("content_location_id"),
                SiteId = record.Get<int>("site_id"),
                ContentType = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                LocationType = (LocationType)record.Get<int>("location_type_id"),
                LocationId = record.Get<int>("location_id"),
                Exclude = record.Get<bool>("exclude"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// The site's regions and the regions of all sites, by name.
        /// </summary>
        public RegionCollection GetAllRegionsForSite(int siteId)
        {
            // This overload has no paging, so it returns every matching region, ordered by name
            // with region_id breaking ties.
            RegionCollection regions = new RegionCollection();
            regions.AddRange(DataAccess.Query(RegionColumns + " WHERE (site_id = @siteId OR site_id IS NULL) ORDER BY region_name, region_id", new { siteId }, ReadRegion));
            return regions;
        }

        #region Segment rules

        /// <summary>
        /// The country's enabled states by name.
        /// </summary>
        public StateCollection GetStatesByCountryId(int countryId)
        {
            StateCollection states = new StateCollection();
            // Same enabled filter and order as GetStates, limited to one country.
            states.AddRange(DataAccess.Query("SELECT state_id, country_id, state_name, flag1 FROM state WHERE enabled AND country_id = @countryId ORDER BY state_name", new { countryId }, ReadState));
            return states;
        }

        #endregion

        /// <summary>
        /// The region, or null (GetRegionById under the name that the vendor pages call).
        /// </summary>
        public Region GetRegion(int regionId)
        {
            return this.GetRegionById(regionId);
        }

        /// <summary>
        /// The region that a new vendor is located in until it is given its own locations (region.is_default), or null.
        /// </summary>
        public Region GetDefaultRegion()
        {
            // If several regions are marked is_default, the one with the lowest region_id is
            // returned, and none gives null.
            return DataAccess.QuerySingle(RegionColumns + " WHERE is_default ORDER BY region_id LIMIT 1", null, ReadRegion);
        }

        /// <summary>
        /// The names of the locations' countries, regions and states, comma separated.
        /// </summary>
        public string GetLocationsString(ContentLocationCollection contentLocations)
        {
            // Each location costs a separate lookup. Locations whose row is missing give null
            // names and are dropped, and an empty list gives an empty string.
            return string.Join(", ", contentLocations.Select(l => this.GetLocationName(l.LocationType, l.LocationId)).Where(n => n != null));
        }

        /// <summary>
        /// The name of the country, region or state, or null.
        /// </summary>
        public string GetLocationName(LocationType locationType, int locationId)
        {
            // Any type other than Country or Region is looked up as a state.
            return locationType == LocationType.Country
                ? this.GetCountry(locationId)?.Name
                : locationType == LocationType.Region ? this.GetRegion(locationId)?.Name : this.GetState(locationId)?.Name;
        }

        /// <summary>
        /// The country flags of the locations: those of their countries and regions (a state's country), less the excluded ones.
        /// </summary>
        public GeoLocation GetGeoLocation(ContentLocationCollection contentLocations)
        {
            // Included and excluded flags are gathered separately, so an exclusion wins whatever
            // the order of the list.
            GeoLocation included = new GeoLocation();
            GeoLocation excluded = new GeoLocation();
            foreach (ContentLocation location in contentLocations)
            {
                // Only the UNION branch whose number matches the location's type can return a row:
                // 2 reads the country, 1 the region, and 3 the country that the state belongs to.
                GeoLocation flags = (GeoLocation)DataAccess.QuerySingle(
                    "SELECT flag1, flag2, flag3, flag4 FROM country WHERE @type = 2 AND country_id = @id " +
                    "UNION ALL SELECT flag1, flag2, flag3, flag4 FROM region WHERE @type = 1 AND region_id = @id " +
                    "UNION ALL SELECT c.flag1, c.flag2, c.flag3, c.flag4 FROM state s JOIN country c ON c.country_id = s.country_id WHERE @type = 3 AND s.state_id = @id",
                    new { type = (int)location.LocationType, id = location.LocationId },
                    r => new GeoLocation(r.Get<long>("flag1"), r.Get<long>("flag2"), r.Get<long>("flag3"), r.Get<long>("flag4"), 0));
                // A missing country, region or state yields null and adds no flags.
                if (flags != null)
                {
                    (location.Exclude ? excluded : included).Or(flags);
                }
            }

            // Each word keeps the included bits that are clear in excluded. For example, included
            // 0b0110 and excluded 0b0100 give 0b0010.
            return new GeoLocation(
                included.CountryFlag1 & ~excluded.CountryFlag1,
                included.CountryFlag2 & ~excluded.CountryFlag2,
                included.CountryFlag3 & ~excluded.CountryFlag3,
                included.CountryFlag4 & ~excluded.CountryFlag4,
                0);
        }

        #region Products

        /// <summary>
        /// The id for a location added to the list: below those of the list and 0.
        /// </summary>
        public int GetContentLocationMinId(ContentLocationCollection contentLocations)
        {
            // Example: ids {3, -2} give min -2, then -3; ids {5, 7} give Math.Min(0, 5) = 0, then
            // -1; an empty list gives -1. The result is always below 0 and below every id in the
            // list, so a new row cannot clash.
            return Math.Min(0, contentLocations.Select(l => l.Id).DefaultIfEmpty(0).Min()) - 1;
        }

        /// <summary>
        /// Copies of the locations as new locations (ids -1, -2, ...).
        /// </summary>
        public ContentLocationCollection CloneContentLocations(ContentLocationCollection contentLocations)
        {
            ContentLocationCollection copies = new ContentLocationCollection();
            // Ids start at -1 and count down by position, so SaveContentLocation inserts each copy
            // as a new row instead of overwriting the original.
            copies.AddRange(contentLocations.Select((l, i) => new ContentLocation
            {
                Id = -(i + 1),
                ContentId = l.ContentId,
                ContentType = l.ContentType,
                LocationType = l.LocationType,
                LocationId = l.LocationId,
                SiteId = l.SiteId,
                Exclude = l.Exclude,
                Enabled = l.Enabled
            }));
            return copies;
        }

        #endregion
    }
}
