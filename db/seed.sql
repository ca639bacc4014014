-- EvlaRix seed: what a first sign-in needs. Load after db/schema.sql into a new database.

-- The super user: user name admin, password Admin#2026.
-- Hashed as PostgreSqlMembershipProvider hashes: password_hash = Base64(SHA-256(salt bytes + UTF-8 password)),
-- password_salt = Base64(16 random bytes). Made with:
--   python3 -c "import os,base64,hashlib; s=os.urandom(16); print(base64.b64encode(s).decode(), base64.b64encode(hashlib.sha256(s+'Admin#2026'.encode()).digest()).decode())"
INSERT INTO membership_user (user_id, user_name, email, password_hash, password_salt, creation_date, last_password_changed_date)
VALUES ('49678f95-7b5a-45eb-8e3f-744a425626dd', 'admin', 'admin@evlarix.example', 'UyGw4coZvVizdCf6oenpYFkqO6vIKwh8txm7omhbjTU=', 'I1cqWbik/AKYEyVaX4NHsw==', now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc');

INSERT INTO admin_user (aspnet_user_id, first_name, last_name, is_super_user)
VALUES ('49678f95-7b5a-45eb-8e3f-744a425626dd', 'Admin', 'EvlaRix', TRUE);

-- One site (site type 1, which the content picker's site list asks for) with its primary HTTP alias.
INSERT INTO site_type (site_type_name) VALUES ('Vertical Site');

INSERT INTO site (site_name, site_type_id, is_https) VALUES ('EvlaRix Demo', 1, FALSE);

INSERT INTO http_alias (site_id, http_alias_name, is_primary)
SELECT site_id, 'demo.evlarix.localhost', TRUE FROM site WHERE site_name = 'EvlaRix Demo';

-- Subsystems and operations: id = the value of AdminSubsystem / AdminOperation (VerticalPlatform.Core/Data/Entities),
-- and every (subsystem, operation) pair.
INSERT INTO subsystem (subsystem_id, subsystem_name) VALUES
    (1, 'ACCESSMANAG'),
    (2, 'Admin'),
    (3, 'Application'),
    (4, 'ApplicationMessages'),
    (5, 'ArticleManagement'),
    (6, 'Articles'),
    (7, 'BulkEmail'),
    (8, 'BulkEmailCampaignEntity'),
    (9, 'BulkEmailSegment'),
    (10, 'Campaign'),
    (11, 'Catalog'),
    (12, 'Category'),
    (13, 'CategoryAdministration'),
    (14, 'CategoryManagement'),
    (15, 'CommunicationCampaigns'),
    (16, 'Content'),
    (17, 'ContentAdmin'),
    (18, 'ContentManager'),
    (19, 'Contents'),
    (20, 'Dashboard'),
    (21, 'Exhibitions'),
    (22, 'Files'),
    (23, 'FixedUrl'),
    (24, 'Forms'),
    (25, 'Forum'),
    (26, 'ForumMgmt'),
    (27, 'Forums'),
    (28, 'IPAddressManagement'),
    (29, 'IpList'),
    (30, 'Lead'),
    (31, 'LeadFields'),
    (32, 'Login'),
    (33, 'MainContent'),
    (34, 'ManageArticles'),
    (35, 'ManageClientAppUser'),
    (36, 'ManageSpider'),
    (37, 'ManageUserAgent'),
    (38, 'Marketing'),
    (39, 'Media'),
    (40, 'MediaSiteManager'),
    (41, 'ModuleAdmin'),
    (42, 'ModuleExhibitionExhibitions'),
    (43, 'Modules'),
    (44, 'PageManagement'),
    (45, 'PageType'),
    (46, 'Pages'),
    (47, 'Platform'),
    (48, 'PlatformAdmin'),
    (49, 'Product'),
    (50, 'ProductAdmin'),
    (51, 'ProductCompleteness'),
    (52, 'ProductManagement'),
    (53, 'Products'),
    (54, 'PromotionCampaigns'),
    (55, 'ProviewContent'),
    (56, 'PublicWebSite'),
    (57, 'Rapid'),
    (58, 'RateAndReviewManagement'),
    (59, 'Region'),
    (60, 'Registration'),
    (61, 'Reports'),
    (62, 'ReviewManagement'),
    (63, 'ReviewType'),
    (64, 'Reviews'),
    (65, 'Rich'),
    (66, 'SearchCategories'),
    (67, 'SearchCategory'),
    (68, 'SearchGroups'),
    (69, 'SearchRelevance'),
    (70, 'SecuritySettings'),
    (71, 'Services'),
    (72, 'Site'),
    (73, 'Sites'),
    (74, 'SpiderManagement'),
    (75, 'SubHome'),
    (76, 'System'),
    (77, 'Task'),
    (78, 'Tools'),
    (79, 'UserManagement'),
    (80, 'Users'),
    (81, 'VanityUrl'),
    (82, 'Vendor'),
    (83, 'Vendors'),
    (84, 'VendorsMgmt'),
    (85, 'WCC'),
    (86, 'WebUserAdmin'),
    (87, 'admin_common_utility'),
    (88, 'geo_taxonomy_def_mgmt'),
    (89, 'web_form_management');

INSERT INTO operation (operation_id, operation_name) VALUES
    (1, 'Add'),
    (2, 'AddData'),
    (3, 'AddEdit'),
    (4, 'AddNew'),
    (5, 'AssignAccounts'),
    (6, 'Browse'),
    (7, 'Content'),
    (8, 'Create'),
    (9, 'CreateEmailTemplate'),
    (10, 'Delete'),
    (11, 'DeleteAccess'),
    (12, 'DeleteData'),
    (13, 'Detail'),
    (14, 'Disable'),
    (15, 'Display'),
    (16, 'Edit'),
    (17, 'EditAccess'),
    (18, 'EditTemplate'),
    (19, 'Editor'),
    (20, 'Insert'),
    (21, 'LOGIN'),
    (22, 'List'),
    (23, 'ListView'),
    (24, 'Maintain'),
    (25, 'Maintenance'),
    (26, 'Manage'),
    (27, 'Modify'),
    (28, 'ModifyData'),
    (29, 'None'),
    (30, 'Read'),
    (31, 'ReadAccess'),
    (32, 'Remove'),
    (33, 'Search'),
    (34, 'Select'),
    (35, 'Show'),
    (36, 'ShowAdd'),
    (37, 'ShowDelete'),
    (38, 'ShowEdit'),
    (39, 'ShowSelect'),
    (40, 'Update'),
    (41, 'Upload'),
    (42, 'View'),
    (43, 'ViewData'),
    (44, 'ViewSubsystem'),
    (45, 'Visit'),
    (46, 'Write'),
    (47, 'WriteAccess');

INSERT INTO subsystem_operation (subsystem_id, operation_id)
SELECT s.subsystem_id, o.operation_id FROM subsystem s CROSS JOIN operation o ORDER BY s.subsystem_id, o.operation_id;

-- ==== Sites, pages and modules, application settings ====

-- The seeded site's code: the folder of its media.
UPDATE site SET site_code = 'demo' WHERE site_name = 'EvlaRix Demo';

-- The database's version, shown by Site Configuration.
INSERT INTO metadata (metadata_name, metadata_value) VALUES ('Version', '1.0');

-- The image sizes (ThumbImagesSize: Small 1, Medium 2, Large 3) that the media server makes of product images (ContentType.Product 1).
INSERT INTO content_type_image_size (content_type_id, image_size_id) VALUES (1, 1), (1, 2), (1, 3);

-- The modules of the public sites: each name is that of its settings view, ~/Platform/ModuleInstanceSettings/{name}Settings.ascx;
-- the containers hold other module instances.
INSERT INTO module (module_name, control_name, is_container) VALUES
    ('AccordionContainer', '~/Modules/AccordionContainer.ascx', TRUE),
    ('Advertisement', '~/Modules/Advertisement.ascx', FALSE),
    ('AnchorLinkContainer', '~/Modules/AnchorLinkContainer.ascx', TRUE),
    ('ArticleDetail', '~/Modules/ArticleDetail.ascx', FALSE),
    ('ArticleList', '~/Modules/ArticleList.ascx', FALSE),
    ('ArticleRelatedProducts', '~/Modules/ArticleRelatedProducts.ascx', FALSE),
    ('ArticleTypeAssociatedCategoryList', '~/Modules/ArticleTypeAssociatedCategoryList.ascx', FALSE),
    ('AuthorProfile', '~/Modules/AuthorProfile.ascx', FALSE),
    ('CampaignArchivesList', '~/Modules/CampaignArchivesList.ascx', FALSE),
    ('CategoryBrowser', '~/Modules/CategoryBrowser.ascx', FALSE),
    ('CategoryDetail', '~/Modules/CategoryDetail.ascx', FALSE),
    ('Citations', '~/Modules/Citations.ascx', FALSE),
    ('ContentSharing', '~/Modules/ContentSharing.ascx', FALSE),
    ('ContextualArticle', '~/Modules/ContextualArticle.ascx', FALSE),
    ('DefaultContainer', '~/Modules/DefaultContainer.ascx', TRUE),
    ('DeleteSubscription', '~/Modules/DeleteSubscription.ascx', FALSE),
    ('Directory', '~/Modules/Directory.ascx', FALSE),
    ('DisqusComment', '~/Modules/DisqusComment.ascx', FALSE),
    ('ElasticSearchResult', '~/Modules/ElasticSearchResult.ascx', FALSE),
    ('ExhibitionCategoryList', '~/Modules/ExhibitionCategoryList.ascx', FALSE),
    ('ExhibitionVendorList', '~/Modules/ExhibitionVendorList.ascx', FALSE),
    ('FeaturedVendorArticles', '~/Modules/FeaturedVendorArticles.ascx', FALSE),
    ('FeaturedVendors', '~/Modules/FeaturedVendors.ascx', FALSE),
    ('Feedback', '~/Modules/Feedback.ascx', FALSE),
    ('FixedGuidedBrowseIndex', '~/Modules/FixedGuidedBrowseIndex.ascx', FALSE),
    ('Footer', '~/Modules/Footer.ascx', FALSE),
    ('ForumRecentThreadList', '~/Modules/ForumRecentThreadList.ascx', FALSE),
    ('ForumThread', '~/Modules/ForumThread.ascx', FALSE),
    ('ForumThreadList', '~/Modules/ForumThreadList.ascx', FALSE),
    ('ForumThreadPostList', '~/Modules/ForumThreadPostList.ascx', FALSE),
    ('ForumTopic', '~/Modules/ForumTopic.ascx', FALSE),
    ('ForumUserProfile', '~/Modules/ForumUserProfile.ascx', FALSE),
    ('HorizontalMatrix', '~/Modules/HorizontalMatrix.ascx', FALSE),
    ('HorizontalSearchCategoryPanel', '~/Modules/HorizontalSearchCategoryPanel.ascx', FALSE),
    ('LeadForm', '~/Modules/LeadForm.ascx', FALSE),
    ('LeadFormThankYou', '~/Modules/LeadFormThankYou.ascx', FALSE),
    ('LoginRegister', '~/Modules/LoginRegister.ascx', FALSE),
    ('OasAdvertisement', '~/Modules/OasAdvertisement.ascx', FALSE),
    ('OfficeSetup', '~/Modules/OfficeSetup.ascx', FALSE),
    ('OtherRequestedProducts', '~/Modules/OtherRequestedProducts.ascx', FALSE),
    ('PasswordProtected', '~/Modules/PasswordProtected.ascx', FALSE),
    ('PasswordReset', '~/Modules/PasswordReset.ascx', FALSE),
    ('PrebuiltGuidedBrowseIndex', '~/Modules/PrebuiltGuidedBrowseIndex.ascx', FALSE),
    ('PrimaryContainer', '~/Modules/PrimaryContainer.ascx', TRUE),
    ('ProductContactInformation', '~/Modules/ProductContactInformation.ascx', FALSE),
    ('ProductDescription', '~/Modules/ProductDescription.ascx', FALSE),
    ('ProductDetail', '~/Modules/ProductDetail.ascx', FALSE),
    ('ProductDetailSpecification', '~/Modules/ProductDetailSpecification.ascx', FALSE),
    ('ProductImageGallery', '~/Modules/ProductImageGallery.ascx', FALSE),
    ('ProductList', '~/Modules/ProductList.ascx', FALSE),
    ('ProductRating', '~/Modules/ProductRating.ascx', FALSE),
    ('ProductSharing', '~/Modules/ProductSharing.ascx', FALSE),
    ('ProductTracking', '~/Modules/ProductTracking.ascx', FALSE),
    ('ProviderContainer', '~/Modules/ProviderContainer.ascx', TRUE),
    ('Questionnaire', '~/Modules/Questionnaire.ascx', FALSE),
    ('RandomizedArticleList', '~/Modules/RandomizedArticleList.ascx', FALSE),
    ('RelatedArticle', '~/Modules/RelatedArticle.ascx', FALSE),
    ('RelatedProduct', '~/Modules/RelatedProduct.ascx', FALSE),
    ('RequestInformation', '~/Modules/RequestInformation.ascx', FALSE),
    ('ReviewForm', '~/Modules/ReviewForm.ascx', FALSE),
    ('ReviewList', '~/Modules/ReviewList.ascx', FALSE),
    ('Search', '~/Modules/Search.ascx', FALSE),
    ('SearchCategoryPanel', '~/Modules/SearchCategoryPanel.ascx', FALSE),
    ('SearchHeader', '~/Modules/SearchHeader.ascx', FALSE),
    ('SearchResult', '~/Modules/SearchResult.ascx', FALSE),
    ('SearchResultContainer', '~/Modules/SearchResultContainer.ascx', TRUE),
    ('SelectedProducts', '~/Modules/SelectedProducts.ascx', FALSE),
    ('SliderContainer', '~/Modules/SliderContainer.ascx', TRUE),
    ('SpecializedSearches', '~/Modules/SpecializedSearches.ascx', FALSE),
    ('StaticHtml', '~/Modules/StaticHtml.ascx', FALSE),
    ('StickyHeader', '~/Modules/StickyHeader.ascx', FALSE),
    ('TabContainer', '~/Modules/TabContainer.ascx', TRUE),
    ('UserProfile', '~/Modules/UserProfile.ascx', FALSE),
    ('VendorDetail', '~/Modules/VendorDetail.ascx', FALSE),
    ('VendorProductCategory', '~/Modules/VendorProductCategory.ascx', FALSE),
    ('VendorSearchNotifier', '~/Modules/VendorSearchNotifier.ascx', FALSE),
    ('VendorTopContent', '~/Modules/VendorTopContent.ascx', FALSE),
    ('VerticalMatrix', '~/Modules/VerticalMatrix.ascx', FALSE),
    ('VideoPlaylist', '~/Modules/VideoPlaylist.ascx', FALSE);

-- The page templates of the public sites (the id is the page designer's template type).
INSERT INTO page_template (page_template_id, template_name, virtual_path) VALUES
    (1, 'One Column', '~/Templates/OneColumn.aspx'),
    (2, 'Two Columns', '~/Templates/TwoColumns.aspx');

-- The settings that Application Settings shows and the bulk e-mail scoring reads by name (scores of a recipient's
-- e-mail events, bounces and blocks; the daily depreciation and the maximum and opt-out scores).
INSERT INTO application_setting (setting_name, setting_value) VALUES
    ('EmailReceived', '1'), ('EmailOpened', '2'), ('LinkClicked', '3'), ('DailyDepreciation', '1'), ('MaxScore', '100'),
    ('OptOutScore', '0'), ('UnsubscribeRequest', '-10'), ('GeneralBounce', '-5'), ('SoftBounceGeneral', '-2'),
    ('SoftBounceDNSFailure', '-2'), ('SoftBounceMailboxFull', '-1'), ('SoftBounceMessageSizeTooLarge', '-1'), ('TransientBounce', '-1'),
    ('BounceButNoEmailAddressReturned', '-1'), ('MailBlockRelayDenied', '-3'), ('MailBlockGeneral', '-3'),
    ('MailBlockKnownSpammer', '-10'), ('MailBlockSpamDetected', '-5'), ('ChallengeResponse', '0');

-- ---------------------------------------------------------------------------------------------------------------------
-- Users, public users, regions, advertisements, media and files, reports: lookups.

-- Salutations; countries, each with its own bit among the four 64-bit flag words (the n-th country: bit n-1 of flag1);
-- the role whose users are site super admins (UserService.SiteSuperAdminRoleName).
INSERT INTO salutation (salutation_id, salutation_text) VALUES (1, 'Mr.'), (2, 'Ms.'), (3, 'Mrs.'), (4, 'Dr.'), (5, 'Prof.');

INSERT INTO country (country_id, country_name, iso_code, culture_name, flag1)
SELECT n, name, code, culture, (1::bigint << (n - 1))
FROM (VALUES
    (1, 'United States', 'US', 'en-US'),
    (2, 'Canada', 'CA', 'en-CA'),
    (3, 'United Kingdom', 'GB', 'en-GB'),
    (4, 'Germany', 'DE', 'de-DE'),
    (5, 'France', 'FR', 'fr-FR'),
    (6, 'Italy', 'IT', 'it-IT'),
    (7, 'Spain', 'ES', 'es-ES'),
    (8, 'Netherlands', 'NL', 'nl-NL'),
    (9, 'Switzerland', 'CH', 'de-CH'),
    (10, 'Sweden', 'SE', 'sv-SE'),
    (11, 'Japan', 'JP', 'ja-JP'),
    (12, 'China', 'CN', 'zh-CN'),
    (13, 'India', 'IN', 'en-IN'),
    (14, 'Australia', 'AU', 'en-AU'),
    (15, 'Brazil', 'BR', 'pt-BR'),
    (16, 'Mexico', 'MX', 'es-MX')) AS c (n, name, code, culture);
SELECT setval(pg_get_serial_sequence('country', 'country_id'), (SELECT max(country_id) FROM country));

INSERT INTO role (role_name) VALUES ('Site Super Admin');

-- States, each with its own bit of flag1 (the n-th state: bit n-1); currencies and their countries.
INSERT INTO state (state_id, country_id, state_name, flag1)
SELECT n, country, name, (1::bigint << (n - 1))
FROM (VALUES
    (1, 1, 'California'),
    (2, 1, 'New York'),
    (3, 1, 'Texas'),
    (4, 1, 'Massachusetts'),
    (5, 1, 'Illinois'),
    (6, 2, 'Ontario'),
    (7, 2, 'Quebec'),
    (8, 2, 'British Columbia')) AS s (n, country, name);
SELECT setval(pg_get_serial_sequence('state', 'state_id'), (SELECT max(state_id) FROM state));

INSERT INTO currency (currency_id, description, local_symbol, international_symbol) VALUES
    (1, 'US Dollar', '$', 'USD'),
    (2, 'Euro', '€', 'EUR'),
    (3, 'Pound Sterling', '£', 'GBP'),
    (4, 'Canadian Dollar', '$', 'CAD'),
    (5, 'Yen', '¥', 'JPY');
SELECT setval(pg_get_serial_sequence('currency', 'currency_id'), (SELECT max(currency_id) FROM currency));

INSERT INTO country_to_currency (country_id, currency_id, is_primary) VALUES
    (1, 1, TRUE), (2, 4, TRUE), (3, 3, TRUE), (4, 2, TRUE), (5, 2, TRUE), (6, 2, TRUE), (7, 2, TRUE), (8, 2, TRUE), (11, 5, TRUE);

-- Categories and search: the specification type that a new facet (leaf) category gets by default.
INSERT INTO specification_type (site_id, spec_type) SELECT site_id, 'Description' FROM site WHERE site_name = 'EvlaRix Demo';
-- The demo site's pages that categories show on, which the category pages look up by name (a new site gets them from its
-- predefined pages).
INSERT INTO page (site_id, page_name)
SELECT site_id, name FROM site, (VALUES ('ProductDirectoryBranch'), ('VerticalMatrix'), ('VendorMatrix'), ('CategoryMatrix'), ('SearchCategory')) AS p (name)
WHERE site_name = 'EvlaRix Demo';
-- The seeded site's media url: the media folder (appSetting VpMediaFolder, web/Media) that the site serves at /Media/.
UPDATE site SET media_url = '/Media/' WHERE site_code = 'demo';

-- ==== Module instance settings ====

-- The module whose settings view has no Settings suffix in its class name: ~/Platform/ModuleInstanceSettings/RelatedCategoriesSettings.ascx.
INSERT INTO module (module_name, control_name, is_container) VALUES ('RelatedCategories', '~/Modules/RelatedCategories.ascx', FALSE);

-- The image sizes (ThumbImagesSize Small 1, Medium 2, Large 3) that the media server makes for the content types whose sizes the
-- module settings offer: Category 5, Article 16, Image 25, VendorListResults 26, Slide 27, Authors 42.
INSERT INTO content_type_image_size (content_type_id, image_size_id)
SELECT c, s FROM unnest(ARRAY[5, 16, 25, 26, 27, 42]) AS c CROSS JOIN unnest(ARRAY[1, 2, 3]) AS s;

-- ---------------------------------------------------------------------------------------------------------------------
-- Scheduled tasks: the switch of the scheduler service that Running Tasks toggles (True: it starts new runs).
INSERT INTO application_setting (setting_name, setting_value) VALUES ('SchedularServiceSpawnTaskStatus', 'True');

-- ---------------------------------------------------------------------------------------------------------------------
-- Exhibitions: the pages of the seeded site that show an exhibition, its categories and its vendors, which the
-- exhibitions' fixed URLs name (PageService.GetPageIdForSiteByName).
INSERT INTO page (site_id, page_name, title)
SELECT site_id, p, p FROM site, unnest(ARRAY['Exhibition', 'ExhibitionCategory', 'ExhibitionVendor']) AS p WHERE site_name = 'EvlaRix Demo';

-- ---------------------------------------------------------------------------------------------------------------------
-- Leads: the fields that the application defines for every form, by the ids of PredefinedFields (the country and
-- salutation lists, the form's buttons).
INSERT INTO predefined_field (predefined_field_id, field_text) OVERRIDING SYSTEM VALUE VALUES
    (1, 'Country'), (2, 'Salutation'), (3, 'Submit'), (4, 'Submit page'), (5, 'Submit (first page)'), (6, 'Continue'),
    (7, 'Continue (first page)'), (8, 'Back');
SELECT setval(pg_get_serial_sequence('predefined_field', 'predefined_field_id'), 8);

-- ---------------------------------------------------------------------------------------------------------------------
-- Vendors: the kinds of contacts and of their addresses, e-mails, phones and websites (ContactType); the region that
-- a new vendor is located in (all the countries) and the currency of its prices in the US; the roles of the admin users that
-- are assigned to vendors; the demo site's page that shows a vendor, which a vendor's fixed URL points at.
INSERT INTO contact_type (contact_type_id, contact_type_name) VALUES
    (1, 'Company Address'), (2, 'Home Phone'), (3, 'Main Email'), (4, 'Work'), (5, 'Company Department Email'), (6, 'Phones'),
    (7, 'Support Phone'), (8, 'General'), (9, 'Website'), (10, 'Sales Website'), (11, 'Manufacturer Website'), (12, 'Twitter Website'),
    (13, 'Facebook Website'), (14, 'General Vendor Contact'), (15, 'Sales Vendor Contact'), (16, 'Blog Website'), (17, 'Default');

INSERT INTO region (region_name, description, region_type_id, flag1, is_default)
SELECT 'All Countries', 'Every country', 1, bit_or(flag1), TRUE FROM country;
INSERT INTO region_location (region_id, location_id) SELECT r.region_id, c.country_id FROM region r, country c WHERE r.is_default;

UPDATE currency SET is_default = TRUE WHERE international_symbol = 'USD';

INSERT INTO role (role_name) VALUES ('Media Coordinator'), ('Sales Person');
INSERT INTO page (site_id, page_name) SELECT site_id, 'VendorDetail' FROM site WHERE site_name = 'EvlaRix Demo';

-- ---------------------------------------------------------------------------------------------------------------------
-- The pages' web services: the predefined fields that a registration form must hold (PredefinedFieldType: the ids;
-- a lead form's submit button is LeadSubmit), and the application's fields (of no site) that stand on the predefined
-- fields, with their controls (FieldType: Text 21, Select 22, Button 28), which the form designers offer.
INSERT INTO predefined_field (predefined_field_id, field_text) OVERRIDING SYSTEM VALUE VALUES
    (9, 'Email Address'), (10, 'Password'), (11, 'Confirm Password'), (12, 'Username'), (13, 'Register');
SELECT setval(pg_get_serial_sequence('predefined_field', 'predefined_field_id'), 13);
INSERT INTO field (site_id, field_name, field_type_id, predefined_field_id, enabled)
SELECT NULL, field_text, CASE WHEN predefined_field_id IN (1, 2) THEN 22 WHEN predefined_field_id IN (3, 4, 5, 6, 7, 8, 13) THEN 28 ELSE 21 END,
    predefined_field_id, TRUE
FROM predefined_field ORDER BY predefined_field_id;
-- A predefined field is of its application field's type (Platform/Field.aspx offers those of the new field's type).
UPDATE predefined_field p SET field_type_id = f.field_type_id FROM field f WHERE f.site_id IS NULL AND f.predefined_field_id = p.predefined_field_id;

-- ---------------------------------------------------------------------------------------------------------------------
-- Product uploads: the super user's contact with the e-mail of its sign-in (as the user pages keep an admin user's
-- e-mail), to which an uploaded product template's task reports.
INSERT INTO contact (contact_entity_type_id, contact_entity_id) SELECT 1, user_id FROM admin_user WHERE aspnet_user_id = '49678f95-7b5a-45eb-8e3f-744a425626dd';
INSERT INTO email (contact_type_id, email_address) VALUES (3, 'admin@evlarix.example');
INSERT INTO contact_email (contact_id, email_id, is_primary)
SELECT c.contact_id, e.email_id, TRUE FROM contact c, email e WHERE c.contact_entity_type_id = 1 AND e.email_address = 'admin@evlarix.example';

-- The seeded pages' template, which the page editor reads (Page.aspx) and every page made through the site has.
UPDATE page SET template = '~/Templates/OneColumn.aspx' WHERE template IS NULL;
