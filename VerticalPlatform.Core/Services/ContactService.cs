/*
 * Reads and writes an entity's contacts, each found by an entity type and id, together with the
 * e-mails, addresses, phones and websites linked to it through link tables that carry primary and
 * enabled flags. Each entity has one untyped contact (contact_type_id null), which
 * GetContactInformation, GetEmailCollection and GetContactId work on. It may also have typed
 * contacts, which GetContactInformationList returns; both read paths load the linked items through
 * FillContactInformation. Saving goes contact first, then for each item its own row, then its link
 * row, because each step needs the keys written back by the one before. An Id above zero means
 * update and zero or less means insert, with RETURNING handing back the new key.
 */
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The contacts of users, vendors and the rest: their e-mails, addresses and phones.
    /// </summary>
    public class ContactService
    {
        /// <summary>
        /// The entity's contact with its e-mails, addresses and phones (primary first); for an entity without a contact, Contact
        /// is null and the lists are empty.
        /// </summary>
        public ContactInformation GetContactInformation(ContactEntityType contactEntityType, int contactEntityId)
        {
            // Only the untyped contact is read here, so a typed contact of the same entity is
            // never returned by this method.
            ContactInformation information = new ContactInformation();
            information.Contact = DataAccess.QuerySingle(
                "SELECT contact_id, contact_entity_type_id, contact_entity_id, enabled FROM contact " +
                "WHERE contact_entity_type_id = @type AND contact_entity_id = @id AND contact_type_id IS NULL",
                new { type = (int)contactEntityType, id = contactEntityId },
                r => new Contact
                {
                    Id = r.Get<int>("contact_id"),
                    ContactEntityTypeId = (ContactEntityType)r.Get<int>("contact_entity_type_id"),
                    ContactEntityId = r.Get<int>("contact_entity_id"),
                    Enabled = r.Get<bool>("enabled")
                });
            // When the entity has no untyped contact, nothing is filled, which also keeps
            // FillContactInformation from dereferencing a null Contact.
            return information.Contact == null ? information : this.FillContactInformation(information);
        }

        /// <summary>
        /// Reads the e-mails, addresses, phones and websites of the information's contact into it.
        /// </summary>
        private ContactInformation FillContactInformation(ContactInformation information)
        {
            // Requires information.Contact to be set; this one argument object is shared by the
            // three item queries, which all bind @contactId.
            var args = new { contactId = information.Contact.Id };
            // Ordering by is_primary DESC and then by link id puts primary e-mails first; e.g.
            // links 7 (not primary) and 9 (primary) come back as 9, 7.
            information.Emails.AddRange(DataAccess.Query(
                "SELECT ce.contact_email_id, ce.contact_id, ce.is_primary, ce.enabled, e.email_id, e.contact_type_id, e.email_address " +
                "FROM contact_email ce JOIN email e ON e.email_id = ce.email_id WHERE ce.contact_id = @contactId ORDER BY ce.is_primary DESC, ce.contact_email_id",
                args,
                r => new EmailInformation
                {
                    Email = new Email { Id = r.Get<int>("email_id"), ContactType = (ContactType)r.Get<int>("contact_type_id"), EmailAddress = r.Get<string>("email_address") },
                    ContactEmail = new ContactEmail
                    {
                        Id = r.Get<int>("contact_email_id"),
                        ContactId = r.Get<int>("contact_id"),
                        EmailId = r.Get<int>("email_id"),
                        IsPrimary = r.Get<bool>("is_primary"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            // A null country_id is read as 0, which the save path turns back into null because it
            // writes only countries above zero.
            information.Addresses.AddRange(DataAccess.Query(
                "SELECT ca.contact_address_id, ca.contact_id, ca.is_primary, ca.enabled, a.address_id, a.contact_type_id, a.address1, a.address2, a.city, " +
                "a.state, a.postal_code, a.company, a.country_id FROM contact_address ca JOIN address a ON a.address_id = ca.address_id " +
                "WHERE ca.contact_id = @contactId ORDER BY ca.is_primary DESC, ca.contact_address_id",
                args,
                r => new AddressInformation
                {
                    Address = new Address
                    {
                        Id = r.Get<int>("address_id"),
                        ContactType = (ContactType)r.Get<int>("contact_type_id"),
                        Address1 = r.Get<string>("address1"),
                        Address2 = r.Get<string>("address2"),
                        City = r.Get<string>("city"),
                        State = r.Get<string>("state"),
                        PostalCode = r.Get<string>("postal_code"),
                        Company = r.Get<string>("company"),
                        Country = r.Get<int?>("country_id") ?? 0
                    },
                    ContactAddress = new ContactAddress
                    {
                        Id = r.Get<int>("contact_address_id"),
                        ContactId = r.Get<int>("contact_id"),
                        AddressId = r.Get<int>("address_id"),
                        IsPrimary = r.Get<bool>("is_primary"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            // Phones follow the same order and the same null-country-to-0 rule as addresses.
            information.Phones.AddRange(DataAccess.Query(
                "SELECT cp.contact_phone_id, cp.contact_id, cp.is_primary, cp.enabled, p.phone_id, p.contact_type_id, p.number, p.country_id " +
                "FROM contact_phone cp JOIN phone p ON p.phone_id = cp.phone_id WHERE cp.contact_id = @contactId ORDER BY cp.is_primary DESC, cp.contact_phone_id",
                args,
                r => new PhoneInformation
                {
                    Phone = new Phone
                    {
                        Id = r.Get<int>("phone_id"),
                        ContactType = (ContactType)r.Get<int>("contact_type_id"),
                        Number = r.Get<string>("number"),
                        Country = r.Get<int?>("country_id") ?? 0
                    },
                    ContactPhone = new ContactPhone
                    {
                        Id = r.Get<int>("contact_phone_id"),
                        ContactId = r.Get<int>("contact_id"),
                        PhoneId = r.Get<int>("phone_id"),
                        IsPrimary = r.Get<bool>("is_primary"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            // GetWebsites runs its own query and then one URL lookup for each website that has a
            // UrlId.
            information.Websites.AddRange(this.GetWebsites(information.Contact.Id));
            return information;
        }

        /// <summary>
        /// Adds or updates the contact and each of its e-mails, addresses and phones (Id 0: added and linked to the contact).
        /// </summary>
        public void SaveContactInformation(ContactInformation contactInformation)
        {
            // The contact is saved before any item so that contact.Id holds a real key for the
            // link rows below.
            Contact contact = contactInformation.Contact;
            // A ContactTypeId of 0 or less is sent as null, which makes the row an untyped
            // contact; e.g. ContactTypeId 0 saves contact_type_id NULL.
            var contactArgs = new { id = contact.Id, type = (int)contact.ContactEntityTypeId, entityId = contact.ContactEntityId, contactType = contact.ContactTypeId > 0 ? (int?)contact.ContactTypeId : null, enabled = contact.Enabled };
            // An update changes only the type and enabled flag, never the entity type or id. On
            // insert, if the entity already has an untyped contact, the ON CONFLICT clause
            // overwrites that row's enabled flag and returns its id instead of adding a second
            // row. A typed contact falls outside that partial conflict target.
            contact.Id = contact.Id > 0
                ? Update("UPDATE contact SET contact_type_id = @contactType, enabled = @enabled WHERE contact_id = @id", contactArgs, contact.Id)
                : (int)DataAccess.ExecuteScalar(
                    "INSERT INTO contact (contact_entity_type_id, contact_entity_id, contact_type_id, enabled) VALUES (@type, @entityId, @contactType, @enabled) " +
                    "ON CONFLICT (contact_entity_type_id, contact_entity_id) WHERE contact_type_id IS NULL DO UPDATE SET enabled = EXCLUDED.enabled RETURNING contact_id",
                    contactArgs);

            foreach (EmailInformation email in contactInformation.Emails)
            {
                var args = new { id = email.Email.Id, type = (int)email.Email.ContactType, address = email.Email.EmailAddress };
                // The key, new or unchanged, is written back into Email.Id so the link below and
                // the caller both see it.
                email.Email.Id = email.Email.Id > 0
                    ? Update("UPDATE email SET contact_type_id = @type, email_address = @address WHERE email_id = @id", args, email.Email.Id)
                    : (int)DataAccess.ExecuteScalar("INSERT INTO email (contact_type_id, email_address) VALUES (@type, @address) RETURNING email_id", args);
                // The link takes contact.Id from the contact just saved, not
                // ContactEmail.ContactId, and email.Email.Id, which is only final after the step
                // above.
                email.ContactEmail.Id = SaveLink("contact_email", "email_id", email.ContactEmail.Id, contact.Id, email.Email.Id, email.ContactEmail.IsPrimary, email.ContactEmail.Enabled);
            }

            foreach (AddressInformation address in contactInformation.Addresses)
            {
                Address a = address.Address;
                // A country of 0 or less goes to the database as null.
                var args = new
                {
                    id = a.Id,
                    type = (int)a.ContactType,
                    address1 = a.Address1,
                    address2 = a.Address2,
                    city = a.City,
                    state = a.State,
                    postalCode = a.PostalCode,
                    company = a.Company,
                    countryId = a.Country > 0 ? (int?)a.Country : null
                };
                // Address1 through Company are written as given, so null strings become null
                // columns.
                a.Id = a.Id > 0
                    ? Update(
                        "UPDATE address SET contact_type_id = @type, address1 = @address1, address2 = @address2, city = @city, state = @state, " +
                        "postal_code = @postalCode, company = @company, country_id = @countryId WHERE address_id = @id", args, a.Id)
                    : (int)DataAccess.ExecuteScalar(
                        "INSERT INTO address (contact_type_id, address1, address2, city, state, postal_code, company, country_id) " +
                        "VALUES (@type, @address1, @address2, @city, @state, @postalCode, @company, @countryId) RETURNING address_id", args);
                // The link is saved after the address so a.Id is the real address key.
                address.ContactAddress.Id = SaveLink("contact_address", "address_id", address.ContactAddress.Id, contact.Id, a.Id, address.ContactAddress.IsPrimary, address.ContactAddress.Enabled);
            }

            foreach (PhoneInformation phone in contactInformation.Phones)
            {
                // Phone countries follow the same rule: 0 or less is stored as null.
                var args = new { id = phone.Phone.Id, type = (int)phone.Phone.ContactType, number = phone.Phone.Number, countryId = phone.Phone.Country > 0 ? (int?)phone.Phone.Country : null };
                phone.Phone.Id = phone.Phone.Id > 0
                    ? Update("UPDATE phone SET contact_type_id = @type, number = @number, country_id = @countryId WHERE phone_id = @id", args, phone.Phone.Id)
                    : (int)DataAccess.ExecuteScalar("INSERT INTO phone (contact_type_id, number, country_id) VALUES (@type, @number, @countryId) RETURNING phone_id", args);
                // Phone links are saved the same way as e-mail links, through the shared SaveLink.
                phone.ContactPhone.Id = SaveLink("contact_phone", "phone_id", phone.ContactPhone.Id, contact.Id, phone.Phone.Id, phone.ContactPhone.IsPrimary, phone.ContactPhone.Enabled);
            }

            foreach (WebsiteInformation website in contactInformation.Websites)
            {
                // With no Url object, the website keeps whatever UrlId it already had, possibly
                // null.
                if (website.Url != null)
                {
                    // The URL is saved first and its Id is then read from the same Url object, so
                    // the website row points at the saved URL.
                    new UrlService().SaveUrl(website.Url);
                    website.Website.UrlId = website.Url.Id;
                }

                // urlId may be null here, in which case the website row gets a null url_id.
                var args = new { id = website.Website.Id, type = (int)website.Website.ContactType, urlId = website.Website.UrlId };
                website.Website.Id = website.Website.Id > 0
                    ? Update("UPDATE website SET contact_type_id = @type, url_id = @urlId WHERE website_id = @id", args, website.Website.Id)
                    : (int)DataAccess.ExecuteScalar("INSERT INTO website (contact_type_id, url_id) VALUES (@type, @urlId) RETURNING website_id", args);
                // Website links use the same SaveLink pattern, keyed by contact_website_id.
                website.ContactWebsite.Id = SaveLink("contact_website", "website_id", website.ContactWebsite.Id, contact.Id, website.Website.Id, website.ContactWebsite.IsPrimary, website.ContactWebsite.Enabled);
            }
        }

        /// <summary>
        /// Runs the statement and returns the id it was given, so every save can choose update or
        /// insert in one conditional expression whose branches both yield the key. The affected-row
        /// count is not checked, so an id with no matching row still comes back unchanged.
        /// </summary>
        private static int Update(string sql, object args, int id)
        {
            DataAccess.Execute(sql, args);
            return id;
        }

        /// <summary>
        /// Adds (linkId 0) or updates the link of an e-mail, address or phone to the contact; the link table's key.
        /// </summary>
        private static int SaveLink(string table, string itemColumn, int linkId, int contactId, int itemId, bool isPrimary, bool enabled)
        {
            // The key column is the table name plus _id; e.g. table contact_phone gives
            // contact_phone_id. An update changes only is_primary and enabled, so contactId and
            // itemId matter only when a new link is inserted.
            var args = new { linkId, contactId, itemId, isPrimary, enabled };
            return linkId > 0
                ? Update("UPDATE " + table + " SET is_primary = @isPrimary, enabled = @enabled WHERE " + table + "_id = @linkId", args, linkId)
                : (int)DataAccess.ExecuteScalar(
                    "INSERT INTO " + table + " (contact_id, " + itemColumn + ", is_primary, enabled) VALUES (@contactId, @itemId, @isPrimary, @enabled) " +
                    "RETURNING " + table + "_id", args);
        }

        /// <summary>
        /// The e-mails of the entity's contact.
        /// </summary>
        public EmailCollection GetEmailCollection(ContactEntityType contactEntityType, int contactEntityId)
        {
            EmailCollection emails = new EmailCollection();
            // The EmailColumns alias e lets the joins through contact_email and contact attach.
            // Results run primary first, then by email_id rather than by link id as in
            // FillContactInformation, and only the untyped contact's e-mails are included.
            emails.AddRange(DataAccess.Query(
                EmailColumns + " JOIN contact_email ce ON ce.email_id = e.email_id JOIN contact c ON c.contact_id = ce.contact_id " +
                "WHERE c.contact_entity_type_id = @type AND c.contact_entity_id = @id AND c.contact_type_id IS NULL ORDER BY ce.is_primary DESC, e.email_id",
                new { type = (int)contactEntityType, id = contactEntityId },
                ReadEmail));
            return emails;
        }

        /// <summary>
        /// The e-mail, or null.
        /// </summary>
        public Email GetEmail(int emailId)
        {
            // QuerySingle gives null when no row matches.
            return DataAccess.QuerySingle(EmailColumns + " WHERE e.email_id = @emailId", new { emailId }, ReadEmail);
        }

        /// <summary>
        /// Updates the e-mail.
        /// </summary>
        public void SaveEmail(Email email)
        {
            // There is no insert branch, so new e-mails go through SaveContactEmail or
            // SaveContactInformation. Unlike SaveContactInformation's e-mail update, this one also
            // writes the email row's enabled column.
            DataAccess.Execute(
                "UPDATE email SET contact_type_id = @type, email_address = @EmailAddress, enabled = @Enabled WHERE email_id = @Id",
                new { email.Id, type = (int)email.ContactType, email.EmailAddress, email.Enabled });
        }

        /// <summary>
        /// Deletes the e-mail with its links to contacts.
        /// </summary>
        public void DeleteEmailInformation(int emailId)
        {
            // Link rows are deleted first so that no contact_email row is left pointing at the
            // e-mail removed by the second statement.
            DataAccess.Execute("DELETE FROM contact_email WHERE email_id = @emailId; DELETE FROM email WHERE email_id = @emailId", new { emailId });
        }

        /// <summary>
        /// The id of the entity's contact, which is added when the entity has none.
        /// </summary>
        public int GetContactId(ContactEntityType contactEntityType, int contactEntityId)
        {
            // The DO UPDATE that sets enabled to its own value changes nothing, but unlike DO
            // NOTHING it lets RETURNING yield the existing row's id. A new contact gets the
            // table's default for enabled, because that column is not listed.
            return (int)DataAccess.ExecuteScalar(
                "INSERT INTO contact (contact_entity_type_id, contact_entity_id) VALUES (@type, @id) " +
                "ON CONFLICT (contact_entity_type_id, contact_entity_id) WHERE contact_type_id IS NULL DO UPDATE SET enabled = contact.enabled RETURNING contact_id",
                new { type = (int)contactEntityType, id = contactEntityId });
        }

        /// <summary>
        /// Adds the e-mail and links it to the contact of ContactEmail.ContactId.
        /// </summary>
        public void SaveContactEmail(EmailInformation emailInformation)
        {
            Email email = emailInformation.Email;
            // A new email row is always inserted, whatever Email.Id held before, and its key
            // replaces Email.Id.
            email.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO email (contact_type_id, email_address, enabled) VALUES (@type, @EmailAddress, @Enabled) RETURNING email_id",
                new { type = (int)email.ContactType, email.EmailAddress, email.Enabled });
            ContactEmail contactEmail = emailInformation.ContactEmail;
            // The new key is copied into the link object before SaveLink, which inserts a link
            // when ContactEmail.Id is 0 and otherwise only updates that link's flags.
            contactEmail.EmailId = email.Id;
            // ContactEmail.ContactId must already name a contact, for instance one from
            // GetContactId, since it is used as the link's contact_id.
            contactEmail.Id = SaveLink("contact_email", "email_id", contactEmail.Id, contactEmail.ContactId, email.Id, contactEmail.IsPrimary, contactEmail.Enabled);
        }

        /// <summary>
        /// Ends at the table alias e, so callers can append either joins or a WHERE clause.
        /// </summary>
        private const string EmailColumns = "SELECT e.email_id, e.contact_type_id, e.email_address, e.enabled FROM email e";

        /// <summary>
        /// Shared by GetEmailCollection and GetEmail, so both read the same four columns.
        /// </summary>
        private static Email ReadEmail(IDataRecord r)
        {
            return new Email
            {
                Id = r.Get<int>("email_id"),
                ContactType = (ContactType)r.Get<int>("contact_type_id"),
                EmailAddress = r.Get<string>("email_address"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Removes the phone from the contact.
        /// </summary>
        public void DeleteContactPhone(int contactId, int phoneId)
        {
            // Only the link row is removed; the phone row itself stays.
            DataAccess.Execute("DELETE FROM contact_phone WHERE contact_id = @contactId AND phone_id = @phoneId", new { contactId, phoneId });
        }

        /// <summary>
        /// The contact's websites with their URLs, primary first.
        /// </summary>
        public WebsiteInformationCollection GetWebsites(int contactId)
        {
            WebsiteInformationCollection websites = new WebsiteInformationCollection();
            // The website table's enabled column is not read; Website.Enabled is always set to
            // true, and only the link's enabled comes from the database.
            websites.AddRange(DataAccess.Query(
                "SELECT cw.contact_website_id, cw.contact_id, cw.is_primary, cw.enabled, w.website_id, w.contact_type_id, w.url_id " +
                "FROM contact_website cw JOIN website w ON w.website_id = cw.website_id WHERE cw.contact_id = @contactId ORDER BY cw.is_primary DESC, cw.contact_website_id",
                new { contactId },
                r => new WebsiteInformation
                {
                    Website = new Website { Id = r.Get<int>("website_id"), ContactType = (ContactType)r.Get<int>("contact_type_id"), UrlId = r.Get<int?>("url_id"), Enabled = true },
                    ContactWebsite = new ContactWebsite
                    {
                        Id = r.Get<int>("contact_website_id"),
                        ContactId = r.Get<int>("contact_id"),
                        WebsiteId = r.Get<int>("website_id"),
                        IsPrimary = r.Get<bool>("is_primary"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            // One UrlService serves the loop, which still makes one lookup per website that has a
            // UrlId.
            UrlService urlService = new UrlService();
            foreach (WebsiteInformation website in websites)
            {
                // A website without a UrlId gets a null Url rather than a lookup.
                website.Url = website.Website.UrlId.HasValue ? urlService.GetUrlByUrlId(website.Website.UrlId.Value) : null;
            }

            return websites;
        }

        /// <summary>
        /// The entity's contacts that have a kind (a vendor's general and sales contacts), each with its e-mails, addresses, phones,
        /// websites and locations (content type Contact).
        /// </summary>
        public ContactInformationCollection GetContactInformationList(ContactEntityType contactEntityType, int contactEntityId)
        {
            // One LocationService is reused for every contact in the loop.
            ContactInformationCollection contacts = new ContactInformationCollection();
            LocationService locationService = new LocationService();
            // Only typed contacts (contact_type_id not null) are listed, oldest id first; the
            // untyped one belongs to GetContactInformation. ContactTypeId is read as a plain int,
            // which the IS NOT NULL filter allows.
            foreach (Contact contact in DataAccess.Query(
                "SELECT contact_id, contact_entity_type_id, contact_entity_id, contact_type_id, enabled FROM contact " +
                "WHERE contact_entity_type_id = @type AND contact_entity_id = @id AND contact_type_id IS NOT NULL ORDER BY contact_id",
                new { type = (int)contactEntityType, id = contactEntityId },
                r => new Contact
                {
                    Id = r.Get<int>("contact_id"),
                    ContactEntityTypeId = (ContactEntityType)r.Get<int>("contact_entity_type_id"),
                    ContactEntityId = r.Get<int>("contact_entity_id"),
                    ContactTypeId = r.Get<int>("contact_type_id"),
                    Enabled = r.Get<bool>("enabled")
                }))
            {
                // Each contact's items are loaded with the same queries and order as in
                // GetContactInformation.
                ContactInformation information = this.FillContactInformation(new ContactInformation { Contact = contact });
                // Locations are looked up under ContentType.Contact with the contact's own id, not
                // the entity's id.
                information.ModifiedLocations.AddRange(locationService.GetContentLocations(ContentType.Contact, contact.Id));
                contacts.Add(information);
            }

            return contacts;
        }
    }
}
