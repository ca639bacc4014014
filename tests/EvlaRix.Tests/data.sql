-- The tests' own users, loaded by ./evlarix.sh test into the started database after db/seed.sql.
-- Passwords hashed as db/seed.sql says: Base64(SHA-256(salt bytes + UTF-8 password)); the salts are fixed 16-byte strings.

-- twofactor and twofactoroff (for the test that turns it off) / TwoFactor#2026: two-factor sign-in on, TOTP secret
-- 'evlarixtestkey' (the key is its UTF-8 bytes).
INSERT INTO membership_user (user_id, user_name, email, password_hash, password_salt, creation_date, last_password_changed_date)
SELECT id::uuid, name, name || '@evlarix.example', 'xIfMOKkMSCVAot93IkvusnmXv1lhRZIeHhFTuI2Hkn0=', 'ZXZsYXJpeC10ZXN0LTJmYQ==',
       now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc'
FROM (VALUES ('6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b01', 'twofactor'), ('6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b03', 'twofactoroff')) AS t (id, name);
INSERT INTO admin_user (aspnet_user_id, first_name, last_name, is_super_user, two_factor_auth_enabled)
VALUES ('6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b01', 'Two', 'Factor', TRUE, TRUE),
       ('6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b03', 'Two', 'Factor Off', TRUE, TRUE);
INSERT INTO user_token (user_id, token)
SELECT user_id, 'evlarixtestkey' FROM admin_user WHERE two_factor_auth_enabled;

-- limited / Limited#2026: one role for all sites that holds (Site, View) but not (ACCESSMANAG, LOGIN), LogTester's pair; and
-- (Sites, View), (Sites, Edit) and (web_form_management, ShowSelect), but neither (Sites, Delete) nor (web_form_management, ShowEdit).
INSERT INTO membership_user (user_id, user_name, email, password_hash, password_salt, creation_date, last_password_changed_date)
VALUES ('6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b02', 'limited', 'limited@evlarix.example',
        'Xb6FCimfPtA7e/ABVVrkqDZ4jHYhTfjfqdM+x7503dc=', 'ZXZsYXJpeC10ZXN0LWxpbQ==', now() AT TIME ZONE 'utc', now() AT TIME ZONE 'utc');
INSERT INTO admin_user (aspnet_user_id, first_name, last_name)
VALUES ('6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b02', 'Limited', 'Tester');
INSERT INTO role (role_name) VALUES ('Site viewer');
INSERT INTO role_to_subsystem_operation (role_id, subsystem_operation_id)
SELECT r.role_id, so.subsystem_operation_id
FROM role r, subsystem_operation so JOIN subsystem s USING (subsystem_id) JOIN operation o USING (operation_id)
WHERE r.role_name = 'Site viewer' AND (s.subsystem_name, o.operation_name) IN
    (('Site', 'View'), ('Sites', 'View'), ('Sites', 'Edit'), ('web_form_management', 'ShowSelect'));
INSERT INTO user_role (user_id, role_id)
SELECT u.user_id, r.role_id FROM admin_user u, role r
WHERE u.aspnet_user_id = '6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b02' AND r.role_name = 'Site viewer';

-- limited's messages in the shell: one application message, and its password changed 85 days ago (valid 90, told 7 days ahead).
INSERT INTO application_message (application_type_id, message_type_id, message_text) VALUES (1, 3, 'Maintenance tonight at 22:00.');
INSERT INTO user_application_message (user_id, application_message_id)
SELECT u.user_id, m.application_message_id FROM admin_user u, application_message m
WHERE u.aspnet_user_id = '6d1b7e52-2f0a-4c3e-9a8e-0a7c2f1e5b02' AND m.message_text = 'Maintenance tonight at 22:00.';
UPDATE membership_user SET last_password_changed_date = (now() AT TIME ZONE 'utc') - interval '85 days' WHERE user_name = 'limited';

-- J14: an article that the archive task moved out (the archived article list).
INSERT INTO archived_article (article_id, site_id, article_type_id, article_title, author_name, date_published)
SELECT 900001, site_id, 0, 'Archived test article', 'Archive Author', now() AT TIME ZONE 'utc' FROM site WHERE site_name = 'EvlaRix Demo';

-- J17: categories for sub-homes (fixed ids that the tests name, above those that the site makes).
INSERT INTO category (category_id, site_id, category_name)
SELECT id, site_id, name FROM site, (VALUES (910001, 'Sub-home test category'), (910002, 'Second sub-home test category'),
    (910003, 'Ordered sub-home category'), (910004, 'Second ordered sub-home category')) AS c (id, name)
WHERE site_name = 'EvlaRix Demo';

-- J18: a category to associate articles with; an article with two sections (the second without a title) and its association,
-- as content (content type 47), with a content category (50) of the same id: the association whose settings list the sections.
INSERT INTO category (category_id, site_id, category_name)
SELECT 920001, site_id, 'Association test category' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO article_type (article_type_id, site_id, article_type)
SELECT 920001, site_id, 'Association test type' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO article (article_id, site_id, article_type_id, article_title)
SELECT 920001, site_id, 920001, 'Association test article' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO article_section (article_id, section_title, sort_order) VALUES (920001, 'Introduction', 1), (920001, NULL, 2);
INSERT INTO content_to_content (content_to_content_id, site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, associated_content_id)
SELECT 920001, site_id, 47, 920001, site_id, 50, 920001 FROM site WHERE site_name = 'EvlaRix Demo';

-- J06: a disabled user (registration form) field of the seeded site, for the field list's enable toggle.
INSERT INTO field (site_id, field_name, field_type_id, field_content_type_id, enabled)
SELECT site_id, 'Nickname', 1, 12, FALSE FROM site WHERE site_name = 'EvlaRix Demo';

-- J03: tasks of types that the add dialog doesn't offer (task_type_id: TaskType), with their last runs, and a daily trigger.
-- 9001 CreateSiteMapTask (101) of the demo site, last run completed; 9002 ClearLogTask (110) of no site, last run failed;
-- 9003 RebuildSite (63) of the demo site, never run; 9004 GenerateProductReportForScrazzel (135) of no site. Trigger 9001 (Daily, 6) of task 9001,
-- trigger 9002 (Onetime, 2) of task 9004.
INSERT INTO task (task_id, task_name, task_type_id, site_id, email_notification_setting)
SELECT id, name, type, CASE WHEN demo THEN (SELECT site_id FROM site WHERE site_name = 'EvlaRix Demo') END, 4
FROM (VALUES (9001, 'J03 Sitemap', 101, TRUE), (9002, 'J03 Clear log', 110, FALSE), (9003, 'J03 Rebuild', 63, TRUE), (9004, 'J03 Report', 135, FALSE)) AS t (id, name, type, demo);
INSERT INTO task_history (task_id, start_time, end_time, status_code) VALUES
    (9001, now() - interval '2 days', now() - interval '2 days', 3),
    (9001, now() - interval '1 day', now() - interval '1 day', 2),
    (9002, now() - interval '1 day', now() - interval '1 day', 3);
INSERT INTO task_trigger (trigger_id, task_id, trigger_name, trigger_type_id) VALUES (9001, 9001, 'J03 daily', 4), (9002, 9004, 'J03 once', 2);

-- J15: a review article type with its template article (article type template 930001) and a review type of it; two authors
-- with e-mail addresses and a review of each: 930002 by Rita, who has not verified it, 930003 by Victor, who has.
INSERT INTO article_type (article_type_id, site_id, article_type)
SELECT 930001, site_id, 'Review test type' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO article (article_id, site_id, article_type_id, article_title, is_article_template)
SELECT 930001, site_id, 930001, 'Review test template', TRUE FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO article_type_template (article_type_template_id, site_id, article_type_id, template_id)
SELECT 930001, site_id, 930001, 930001 FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO review_type (review_type_id, site_id, article_type_id, article_type_template_id, review_type_name, title)
SELECT 930001, site_id, 930001, 930001, 'Test product reviews', 'Product reviews' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO author (author_id, site_id, first_name, last_name, email)
SELECT id, site_id, first, last, email FROM site,
    (VALUES (930001, 'Rita', 'Reviewer', 'rita.reviewer@example.com'), (930002, 'Victor', 'Verified', 'victor.verified@example.com')) AS a (id, first, last, email)
WHERE site_name = 'EvlaRix Demo';
INSERT INTO article (article_id, site_id, article_type_id, article_title)
SELECT id, site_id, 930001, title FROM site, (VALUES (930002, 'Unverified test review'), (930003, 'Verified test review')) AS r (id, title)
WHERE site_name = 'EvlaRix Demo';
INSERT INTO article_author (article_id, author_id, verified) VALUES (930002, 930001, FALSE), (930003, 930002, TRUE);

-- J19, J20 products: two vendors, a category and a specification type to give products, and a product that the archive task
-- moved out (the archived tab), of the first vendor and the category.
INSERT INTO vendor (vendor_id, site_id, vendor_name)
SELECT id, site_id, name FROM site, (VALUES (940001, 'Test Optics Maker'), (940002, 'Test Lens Seller')) AS v (id, name) WHERE site_name = 'EvlaRix Demo';
INSERT INTO category (category_id, site_id, category_name, category_type_id)
SELECT 940001, site_id, 'Product test lenses', 3 FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO specification_type (specification_type_id, site_id, spec_type)
SELECT 940001, site_id, 'Test Focal Length' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO archived_product (product_id, site_id, product_name, catalog_number, vendor_id, vendor_name, category_ids, quantity)
SELECT 940001, site_id, 'Archived test lens', 'ATL-1', 940001, 'Test Optics Maker', '{940001}', '3' FROM site WHERE site_name = 'EvlaRix Demo';

-- J07: user (registration form, field content type 12) fields of the seeded site, one a check box (field_type_id 31: FieldType.CheckBox)
-- that the delete subscription settings offer, one a text box (21: Text) that they don't, one an opt-in (32: Optin) with its options
-- that the lead form settings offer; a forum topic for the forum thread list.
INSERT INTO field (field_id, site_id, field_name, field_type_id, field_content_type_id)
SELECT id, site_id, name, type, 12 FROM site, (VALUES (970001, 'J07 newsletter', 31), (970002, 'J07 company', 21), (970003, 'J07 opt-in', 32)) AS f (id, name, type)
WHERE site_name = 'EvlaRix Demo';
INSERT INTO field_option (field_option_id, field_id, field_option_value) VALUES (970001, 970003, 'Yes'), (970002, 970003, 'No');
INSERT INTO forum_topic (forum_topic_id, site_id, title) SELECT 970001, site_id, 'J07 topic' FROM site WHERE site_name = 'EvlaRix Demo';
-- J07: an article type whose parameters name a custom property (CustomPropertiesSetting 215), for the article list settings.
INSERT INTO article_type (article_type_id, site_id, article_type) SELECT 970001, site_id, 'J07 type' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO custom_property (custom_property_id, site_id, property_name, property_data_type)
SELECT 970001, site_id, 'J07 speaker', 'System.String' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO article_type_parameter (article_type_id, parameter_type_id, parameter_value) VALUES (970001, 215, '970001');
-- J07: a product for the product list's featured products, and the site's name of the AreaRareFind rank (ParameterType 313).
INSERT INTO product (product_id, site_id, product_name) SELECT 970001, site_id, 'J07 lens' FROM site WHERE site_name = 'EvlaRix Demo';
INSERT INTO site_parameter (site_id, parameter_type_id, parameter_value) SELECT site_id, 313, 'J07 rare finds' FROM site WHERE site_name = 'EvlaRix Demo';

-- J33: an admin application message for the seeded admin user, which the master page shows until its close button hides it.
INSERT INTO application_message (application_message_id, application_type_id, message_type_id, message_text)
VALUES (93301, 1, 3, 'J33 message to close');
INSERT INTO user_application_message (user_id, application_message_id)
SELECT a.user_id, 93301 FROM admin_user a JOIN membership_user m ON m.user_id = a.aspnet_user_id WHERE m.user_name = 'admin';

-- J33: a second review type, which gets the review form of 930001 through the clone dialog.
INSERT INTO review_type (review_type_id, site_id, article_type_id, article_type_template_id, review_type_name, title)
SELECT 933001, site_id, 930001, 930001, 'J33 clone target reviews', 'Clone target reviews' FROM site WHERE site_name = 'EvlaRix Demo';

-- J33: an IP group with one address, which the group list's script lists and deletes through AjaxService.
INSERT INTO request_ip_group (request_ip_group_id, group_name) VALUES (933001, 'J33 crawlers');
INSERT INTO request_ip_address (request_ip_address_id, ip_address, request_ip_group_id, description) VALUES (933001, '10.33.0.1', 933001, 'J33 crawler');
