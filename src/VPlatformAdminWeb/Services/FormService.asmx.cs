/*
 * Provides script-callable web methods for an admin form designer. They load and save lead forms,
 * registration forms and generic form records, manage custom fields and their options, and build
 * HTML fragments such as field pickers and option previews for the browser. Stored form
 * definitions are strings that pass through Form.Serialize and Form.Deserialize to and from the UI
 * Form object graph. Each method creates its own core service through ServiceFactory; the only
 * shared setup is the cache context that the constructor opens from the session's AdminContext.
 * The validation methods return text naming what is missing, or an empty string when nothing is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Caching;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;
using VerticalPlatform.UI.Forms.Core;
using Field = VerticalPlatform.Core.Data.Entities.Field;
using Form = VerticalPlatform.UI.Forms.Core.Form;
using Page = VerticalPlatform.UI.Forms.Core.Page;

namespace EvlaRix.Services
{
    /// <summary>
    /// ScriptService lets page script call these methods as JSON. Each GenerateScriptType makes the
    /// generated client proxy include the listed type, so script can build Page, Section, Panel and
    /// field objects and send them back as arguments.
    /// </summary>
    [WebService(Namespace = "http://dorriria.com/VerticalPlatform/Admin/Services/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [ScriptService]
    [GenerateScriptType(typeof(Page))]
    [GenerateScriptType(typeof(Section))]
    [GenerateScriptType(typeof(VerticalPlatform.UI.Forms.Core.Field))]
    [GenerateScriptType(typeof(Panel))]
    [GenerateScriptType(typeof(Field))]
    [GenerateScriptType(typeof(FieldOption))]
    [GenerateScriptType(typeof(PredefinedField))]
    [GenerateScriptType(typeof(FormElementSetting))]
    public class FormService : WebService
    {
        /// <summary>
        /// Runs once per request, before the web method. It scopes caching to the admin's current
        /// site when one is known.
        /// </summary>
        public FormService()
        {
            // Session is null when session state is unavailable, for example for methods without
            // EnableSession. In that case, and when no AdminContext is stored, no cache context is
            // created.
            if (Session != null)
            {
                AdminContext context = Session["AdminContext"] as AdminContext;
                if (context != null)
                {
                    // The site id is formatted with the invariant culture so the cache key does
                    // not depend on the server's culture.
                    CacheContext.Create(context.Site.Id.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Returns a fresh form from UIManager without saving anything; it is persisted only when
        /// one of the Save methods is called with it.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public Form CreateForm()
        {
            UIManager manager = new UIManager();
            return manager.CreateNewForm();
        }

        /// <summary>
        /// Loads a lead form by id and turns its stored Definition string back into the UI form
        /// tree.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public Form GetForm(int formId)
        {
            LeadService service = ServiceFactory.CreateService<LeadService>();
            LeadForm form = service.GetLeadForm( formId);
            Form uiform = Form.Deserialize( form.Definition);

            return uiform;
        }

        /// <summary>
        /// Stores the site's registration form as a site parameter, inserting it or updating it in
        /// place.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public void SaveRegistrationForm(int siteId, Form form)
        {
            SiteService service = ServiceFactory.CreateService<SiteService>();
            
            SiteParameter siteParameter = service.GetSiteParameter( siteId, ParameterType.RegistrationFormDefinition);
            // A missing parameter is created as enabled. An existing one keeps its current Enabled
            // value and only its value is replaced.
            if( siteParameter == null)
            {
                siteParameter = new SiteParameter();
                siteParameter.SiteId = siteId;
                siteParameter.ParameterType = ParameterType.RegistrationFormDefinition;
                siteParameter.Enabled = true;
            }

            siteParameter.ParameterValue = form.Serialize();
            service.SaveSiteParameter( siteParameter);
        }

        /// <summary>
        /// Returns null when the site has no registration form parameter yet, so callers must
        /// expect a missing form.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public Form GetRegistrationForm(int siteId)
        {
            SiteService service = ServiceFactory.CreateService<SiteService>();
            SiteParameter siteParameter = service.GetSiteParameter( siteId, ParameterType.RegistrationFormDefinition);

            Form form = null;
            if( siteParameter != null)
            {
                form = Form.Deserialize( siteParameter.ParameterValue);
            }

            return form;
        }

        /// <summary>
        /// Reads the application-wide lead form. There is one for logged-in users and one for
        /// anonymous users, chosen by the flag; null means none is stored.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public Form GetApplicationLeadForm(bool isForLoggedInUser)
        {
            LeadService service = ServiceFactory.CreateService<LeadService>();
            LeadForm form = service.GetApplicationLeadForm( isForLoggedInUser);

            Form uiform = null;
            if( form != null)
            {
                uiform = Form.Deserialize( form.Definition);
            }

            return uiform;
        }

        /// <summary>
        /// Saves the application-wide lead form for the given logged-in flag, reusing the existing
        /// record when one is found.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public void SaveApplicationLeadForm(Form form, bool isForLoggedInUser, string thankYouMessage, string emailSubject, string emailBody)
        {
            LeadService service = ServiceFactory.CreateService<LeadService>();

            LeadForm leadForm = service.GetApplicationLeadForm( isForLoggedInUser);
            if( leadForm == null)
            {
                leadForm = new LeadForm();
            }

            // Whether the record is new or reused, it is saved with no site id, enabled, and with
            // the supplied definition and messages, overwriting earlier values.
            leadForm.SiteId = null;
            leadForm.Enabled = true;
            leadForm.Definition = form.Serialize();
            leadForm.IsForLoggedInUser = isForLoggedInUser;
            leadForm.ThankMsg = thankYouMessage;
            leadForm.EmailSubject = emailSubject;
            leadForm.EmailBody = emailBody;

            service.SaveLeadForm( leadForm);
        }

        [WebMethod( EnableSession=true)]
        public void DeleteForm(int formId)
        {
            LeadService service = ServiceFactory.CreateService<LeadService>();
            service.DeleteLeadForm( formId);
        }

        /// <summary>
        /// Creates a lead form when formId is 0 and otherwise updates the stored one.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public void SaveForm(int siteId,int contentTypeId,int contentId,int leadTypeId,int formId,Form form,string thankMsg,string emailBody,string emailSubject,
            bool enable,bool isForLoggedInUser,string title)
        {
            LeadService leadService = ServiceFactory.CreateService<LeadService>();
            try
            {
                // Site, content type, content id, lead type and the logged-in flag are only
                // written on creation. An update leaves them as stored and changes only the
                // definition, messages, Enabled and Title.
                if (formId == 0)
                {
                    LeadForm lf = new LeadForm();
                    lf.SiteId = siteId;
                    lf.IsForLoggedInUser = isForLoggedInUser;
                    lf.ContentTypeId = contentTypeId;
                    lf.ContentId = contentId;
                    lf.ActionId = leadTypeId;
                    lf.Definition = form.Serialize();
                    lf.ThankMsg = thankMsg;
                    lf.EmailSubject = emailSubject;
                    lf.EmailBody = emailBody;
                    lf.Enabled = enable;
                    lf.Title = title;
                    leadService.SaveLeadForm(lf);
                }
                else
                {
                    LeadForm lf = leadService.GetLeadForm(formId);
                    lf.Definition = form.Serialize();
                    lf.ThankMsg = thankMsg;
                    lf.EmailSubject = emailSubject;
                    lf.EmailBody = emailBody;
                    lf.Enabled = enable;
                    lf.Title = title;
                    leadService.SaveLeadForm(lf);
                }
            }
            catch(DataException wex)
            {
                Log.Error(wex);
                throw;
            }
        }

        [WebMethod( EnableSession=true)]
        public Field GetField(int fieldId)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            return service.GetField( fieldId);
        }

        /// <summary>
        /// Copies the options into an array in collection order so the web method returns a plain
        /// array type.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public FieldOption[] GetFieldOptions(int fieldId)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            FieldOptionCollection options = service.GetAllFieldOptions( fieldId);
            FieldOption[] retArray = new FieldOption[options.Count];
            for (int count = 0; count < options.Count; count++)
            {
                retArray[count] = options[count];
            }

            return retArray;
        }
        /// <summary>
        /// Decides whether a field clashes with one already stored. The stored match is found by
        /// the field service from the field itself, and a match counts only when it has a
        /// ContentType. For a new field (Id 0) any such match is a clash. For an existing field the
        /// match must have a different Id: editing field 12 when the lookup returns field 12 gives
        /// false, and returning field 15 with a content type gives true.
        /// </summary>
        private bool IsDuplicateFieldName(Field field)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            Field existingField = service.GetField(field);
            if (field.Id == 0)
            {
                if (existingField != null)
                {
                    bool hasContentType = existingField.ContentType.HasValue;
                    if (hasContentType)
                        return true;
                    else
                        return false;
                }
                else
                    return false;

            }
            else
            {
                if (existingField != null)
                {
                    bool hasContentType = existingField.ContentType.HasValue;
                    if (hasContentType)
                    {
                        if (existingField.Id != field.Id)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;

                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Checks the abbreviation only for fields with a FieldContentType. It compares against the
        /// site's custom fields of that content type, skipping the field itself and fields without
        /// an abbreviation.
        /// </summary>
        private bool IsDuplicateFieldNameAbbreviation(Field field)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            
            if (field.FieldContentType.HasValue)
            {
                FieldCollection existingFields = service.GetCustomFields(field.SiteId.Value, field.FieldContentType.Value);
                foreach (Field f in existingFields)
                {
                    if (f.Id != field.Id)
                    {
                        if(!string.IsNullOrEmpty(f.FieldTextAbbreviation))
                        {
                            // Both sides are trimmed before a case-sensitive comparison, so " ZIP"
                            // and "ZIP " clash but "zip" and "ZIP" do not.
                            if(f.FieldTextAbbreviation.Trim() == field.FieldTextAbbreviation.Trim())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
           
            return false;
        }

        /// <summary>
        /// Returns either an error message or the saved field's id as text. The messages start with
        /// '-' or '*', which distinguishes them from the digits of an id.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public string SaveField(Field field)
        {
            if (IsDuplicateFieldName(field))
            {
                string result = "-This field name is already defined";
                return result;
            }

            if (IsDuplicateFieldNameAbbreviation(field))
            {
                string result = "*This field name abbreviation is already defined";
                return result;
            }

            FieldService service = ServiceFactory.CreateService<FieldService>();

            if (field.Id == 0)
            {
                // New fields of the User content type are saved without ContentType or ContentId.
                if (field.FieldContentType == ContentType.User)
                {
                    field.ContentType = null;
                    field.ContentId = null;
                }
                // Text and abbreviation are stored trimmed, matching the trimmed comparison in the
                // abbreviation check.
                field.FieldText = field.FieldText.Trim();
                field.FieldTextAbbreviation = field.FieldTextAbbreviation.Trim();
                service.SaveField( field);
                // Returns the Id held on the field after SaveField has run.
                return field.Id.ToString( CultureInfo.InvariantCulture);
            }
            else
            {
                // An update loads the stored record and copies only text, abbreviation,
                // description and Enabled onto it. Any other property sent by the client is
                // ignored.
                Field oldField = service.GetField( field.Id);
                oldField.FieldText = field.FieldText.Trim();
                oldField.FieldTextAbbreviation = field.FieldTextAbbreviation.Trim();
                oldField.FieldDescription = field.FieldDescription;
                oldField.Enabled = field.Enabled;
                service.SaveField( oldField);
                return oldField.Id.ToString( CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns the option's Id as held after saving.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public int SaveFieldOption(FieldOption option)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            service.SaveFieldOption( option);
            return option.Id;
        }

        /// <summary>
        /// Reports a data-layer failure as false instead of an error; any other exception still
        /// propagates.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public bool DeleteFieldOption(int optionId)
        {
            try
            {
                FieldService service = ServiceFactory.CreateService<FieldService>();
                service.DeleteFieldOption( optionId);
                return true;
            }
            catch(DataException)
            {
                return false;
            }
        }

        /// <summary>
        /// Passes the predefined field lookup straight through to the field service.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public PredefinedField GetPredefinedField(int predefinedFieldId)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            return service.GetPredefinedField( predefinedFieldId);
        }

        /// <summary>
        /// Builds a select of fields that can be added to a form. A placeholder with value -1 comes
        /// first.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public string GetFieldsHtml(int siteId, int fieldType, int contentTypeId, int contentId, int leadTypeId, int fieldContentTypeId,
            string alreadyAddedFields, int fieldId)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append( "<div class='fieldsDiv'>");
            builder.Append("<select class='fieldsDdl' id='ddlFields'>");
            builder.Append("<option value='-1'>-Select a Field-</option>");

            FieldService service = ServiceFactory.CreateService<FieldService>();
            FieldCollection userFields = new FieldCollection();

            // The raw integer from the client is cast straight to the FieldType enum.
            FieldType requiredFieldType = (FieldType)fieldType;
           
            // Application fields of the type are always offered and are not filtered by Enabled.
            // The site-specific sources below are added only for a positive siteId, and only their
            // enabled fields are kept.
            FieldCollection availableFields = service.GetApplicationFields(requiredFieldType);

            foreach (Field field in availableFields)
            {
                userFields.Add(field);
            }

            if (siteId > 0)
            {
                // User and Affiliate content types both get the site's user fields. Affiliate also
                // gets the lead-type fields below, so an Affiliate form on a Campaign draws from
                // four sources. Duplicates across sources are not removed.
                if (fieldContentTypeId == (int)ContentType.User || fieldContentTypeId == (int)ContentType.Affiliate)
                {
                    FieldCollection fields = service.GetUserFields(siteId, requiredFieldType);
                    foreach (Field field in fields)
                    {
                        if (field.Enabled)
                        {
                            userFields.Add(field);
                        }
                    }
                }
                if (fieldContentTypeId == (int)ContentType.Affiliate)
                {
                    //site fields
                    FieldCollection siteFields = service.GetSiteLeadTypeFields(siteId, leadTypeId, requiredFieldType);
                    foreach (Field field in siteFields)
                    {
                        if (field.Enabled)
                        {
                            userFields.Add(field);
                        }
                    }
                    //content fields
                    if (contentTypeId == (int)ContentType.Site || contentTypeId == (int)ContentType.Campaign ||
                        contentTypeId == (int)ContentType.BonusAddOn)
                    {
                        FieldCollection contentFields = service.GetContentLeadTypeFields(contentTypeId, contentId, leadTypeId, requiredFieldType);
                        foreach (Field field in contentFields)
                        {
                            if (field.Enabled)
                            {
                                userFields.Add(field);
                            }
                        }
                    }

                }
            }
            // Fields already on the form are left out, except the one currently being edited, so
            // it stays selectable.
            foreach (Field f in userFields)
            {
                if(!IsFieldAlreadyAddedToForm(alreadyAddedFields,f.Id,fieldId))
                    builder.Append("<option value='" + f.Id.ToString() + "'>" + Server.HtmlEncode( f.FieldText) + "</option>");
            }

            builder.Append( "</select>");
            builder.Append("</div>");
            return builder.ToString();
        }

        /// <summary>
        /// Builds a field select grouped into user, predefined and form fields, each group under a
        /// disabled heading option. Unlike GetFieldsHtml it does not filter by Enabled or by fields
        /// already on the form, and it has no session access.
        /// </summary>
        [WebMethod]
        public string GetFieldsHtmlByFieldContentType(int siteId, int fieldContentTypeId, int fieldTypeId)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<div class='fieldsDiv'>");
            builder.Append("<select class='fieldsDdl' id='ddlFields'>");
            builder.Append("<option value='-1'>-Select a Field-</option>");

            FieldService service = ServiceFactory.CreateService<FieldService>();

            FieldCollection userFields = new FieldCollection();
            userFields.AddRange(service.GetUserFields(siteId, (FieldType)fieldTypeId));

            FieldCollection predefinedFields = new FieldCollection();
            predefinedFields.AddRange(service.GetApplicationFields((FieldType)fieldTypeId));

            FieldCollection formFields = new FieldCollection();
            formFields.AddRange(service.RetrieveFields(siteId, (ContentType)fieldContentTypeId, (FieldType)fieldTypeId));

            // A group's heading is written only when the group has entries, so empty groups leave
            // no heading.
            if (userFields.Count > 0)
            {
                builder.Append("<option value='-1' disabled='disabled'>User Fields</option>");
                foreach (Field f in userFields)
                {
                    // HtmlDecode turns the four entities into non-breaking space characters,
                    // indenting each entry under its heading. FieldText is HTML-encoded.
                    builder.Append("<option value='" + f.Id.ToString() + "'>" +
                                    Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") +
                                    Server.HtmlEncode(f.FieldText) + "</option>");
                }
            }

            if (predefinedFields.Count > 0)
            {
                builder.Append("<option value='-1' disabled='disabled'>Predefined Fields</option>");
                foreach (Field f in predefinedFields)
                {
                    builder.Append("<option value='" + f.Id.ToString() + "'>" +
                                    Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") +
                                    Server.HtmlEncode(f.FieldText) + "</option>");
                }
            }

            if (formFields.Count > 0)
            {
                builder.Append("<option value='-1' disabled='disabled'>Form Fields</option>");
                foreach (Field f in formFields)
                {
                    builder.Append("<option value='" + f.Id.ToString() + "'>" +
                                    Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") +
                                    Server.HtmlEncode(f.FieldText) + "</option>");
                }
            }

            builder.Append("</select>");
            builder.Append("</div>");
            return builder.ToString();
        }

        /// <summary>
        /// Tells whether fieldId appears in a comma-separated id list.
        /// </summary>
        private bool IsFieldAlreadyAddedToForm(string addedFields, int fieldId, int currendFieldId)
        {
            // The field being edited never counts as already added.
            if (fieldId == currendFieldId)
                return false;
            if (!string.IsNullOrEmpty(addedFields))
            {
                // Entries that do not parse as integers are skipped. int.TryParse accepts
                // surrounding spaces, so "3, 7,x" matches 7 and ignores "x".
                string[] fields = addedFields.Split(",".ToCharArray());

                for (int i = 0; i < fields.Length; i++)
                {
                    int field_ID = 0;
                    if (int.TryParse(fields[i], out field_ID))
                    {
                        if (fieldId == field_ID)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Renders a preview of a list field's choices. The wrapper is a select for single-select
        /// lists and a div for multiple-select and radio fields, with the field id as the element
        /// id. For any other field type no branch matches and the result is empty.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public string GetFieldOptionsHtml(int fieldId)
        {
            StringBuilder builder = new StringBuilder();

            FieldService service = ServiceFactory.CreateService<FieldService>();
            Field field = service.GetField( fieldId);

            switch( field.FieldType)
            {
                case FieldType.SingleSelectList:
                    builder.Append( "<select class='field' id='" + field.Id.ToString() + "'>");
                    break;
                case FieldType.MultipleSelectList:
                    builder.Append( "<div class='field' id='" + field.Id.ToString() + "'>");
                    break;
                case FieldType.Radio:
                    builder.Append("<div class='field' id='" + field.Id.ToString() + "'>");
                    break;
            }

            // A field based on a predefined field shows a single item built from its own text
            // instead of stored options.
            if( field.PredefinedFieldId != null)
            {
                switch( field.FieldType)
                {
                    case FieldType.SingleSelectList:
                        builder.Append( "<option>" + Server.HtmlEncode( field.FieldText) + "</option>");
                        break;
                    case FieldType.MultipleSelectList:
                        builder.Append( "<div>");
                        builder.Append( "<input type='checkbox'/>" + Server.HtmlEncode( field.FieldText));
                        builder.Append( "</div>");
                        break;
                    case FieldType.Radio:
                        builder.Append("<div>");
                        builder.Append("<input type='radio'/>" + Server.HtmlEncode( field.FieldText));
                        builder.Append("</div>");
                        break;
                }
            }
            else
            {
                // Otherwise there is one item per stored option, in the order the service returns
                // them.
                FieldOptionCollection options = service.GetFieldOptions( fieldId);
                foreach( FieldOption option in options)
                {
                    if( field.FieldType == FieldType.SingleSelectList)
                    {
                        // Only single-select items carry the option id as their value. Checkbox
                        // and radio previews have no value or name.
                        builder.Append( "<option value='" + option.Id.ToString() + "'>" + Server.HtmlEncode( option.FieldOptionValue) + "</option>");
                    }
                    else if (field.FieldType == FieldType.MultipleSelectList)
                    {
                        builder.Append( "<div>");
                        builder.Append( "<input type='checkbox'/>" + Server.HtmlEncode( option.FieldOptionValue));
                        builder.Append( "</div>");
                    }
                    else if (field.FieldType == FieldType.Radio)
                    {
                        builder.Append("<div>");
                        builder.Append("<input type='radio'/>" + Server.HtmlEncode( option.FieldOptionValue));
                        builder.Append("</div>");
                    }
                   
                }
            }

            switch( field.FieldType)
            {
                case FieldType.SingleSelectList:
                    builder.Append( "</select>");
                    break;
                case FieldType.MultipleSelectList:
                    builder.Append( "</div>");
                    break;
                case FieldType.Radio:
                    builder.Append("</div>");
                    break;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Builds the select of predefined fields for a field type. The id ddlPreDefined is fixed,
        /// so only one can exist on a page.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public string GetPredefinedFieldsHtml(int fieldType)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();
            PredefinedFieldCollection fields = service.GetPredefinedFields((FieldType)fieldType);

            StringBuilder builder = new StringBuilder();
            builder.Append( "<select id='ddlPreDefined'>");
            // A "New" entry with value 0 is offered except for Section and Header types, which can
            // only be chosen from the predefined list.
            if(fieldType != (int)FieldType.Section && fieldType != (int)FieldType.Header )
                builder.Append( "<option value='0'>New</option>");
            foreach( PredefinedField field in fields)
            {
                builder.Append("<option value='" + field.Id.ToString() + "' >" + Server.HtmlEncode( field.FieldText) + "</option>");
            }
            builder.Append( "</select>");

            return builder.ToString();
        }

        /// <summary>
        /// Reads the application-wide registration form from the named application setting. Returns
        /// null when the setting does not exist.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public Form GetApplicationRegistrationForm()
        {
            ApplicationService service = ServiceFactory.CreateService<ApplicationService>();
            ApplicationSetting setting = service.GetApplicationSetting("ApplicationRegistrationFormDefinition");

            Form form = null;
            if( setting != null)
            {
                form = Form.Deserialize( setting.Value);
            }

            return form;
        }

        /// <summary>
        /// Stores the application-wide registration form under the same setting name, creating the
        /// setting as enabled if it is missing.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public void SaveApplicationRegistrationForm(Form form)
        {
            ApplicationService service = ServiceFactory.CreateService<ApplicationService>();
            ApplicationSetting setting = service.GetApplicationSetting("ApplicationRegistrationFormDefinition");
            if (setting == null)
            {
                setting = new ApplicationSetting();
                setting.Name = "ApplicationRegistrationFormDefinition";
                setting.Enabled = true;
            }

            setting.Value = form.Serialize();
            service.SaveApplicationSetting(setting);
        }

        /// <summary>
        /// Lists the predefined fields the form still needs, comma-separated, and returns an empty
        /// string when none are missing. Other form types require nothing.
        /// </summary>
        [WebMethod( EnableSession=true)]
        public string IsValidForm(string[] fieldIds,int formType, bool isForLoggedInUser)
        {
            StringBuilder builder = new StringBuilder();

            List<PredefinedFieldType> requiredFields = new List<PredefinedFieldType>();
            if (formType == (int)FormType.Lead)
            {
                // Lead forms for logged-in users do not need an email field.
                if (!isForLoggedInUser)
                {
                    requiredFields.Add(PredefinedFieldType.EmailAddress);
                }
                requiredFields.Add(PredefinedFieldType.LeadSubmit);
            }
            if (formType == (int)FormType.Registration)
            {
                requiredFields.Add(PredefinedFieldType.EmailAddress);
                requiredFields.Add(PredefinedFieldType.Password);
                requiredFields.Add(PredefinedFieldType.ConfirmPassword);
                requiredFields.Add(PredefinedFieldType.RegisterSubmit);
                requiredFields.Add(PredefinedFieldType.Username);
            }

            FieldService service = ServiceFactory.CreateService<FieldService>();

            List<Field> fields = new List<Field>();
            // Ids that do not parse are skipped, and each parsed id is loaded from the field
            // service.
            if (fieldIds.Length > 0)
            {
                foreach (string fieldId in fieldIds)
                {
                    int field_id = 0;
                    if (int.TryParse(fieldId, out field_id))
                    {
                        Field f = service.GetField(field_id);
                        fields.Add(f);
                    }
                }
            }

            foreach (PredefinedFieldType requiredPredefinedFieldType in requiredFields)
            {
                // A requirement is met by any loaded field whose PredefinedFieldId equals the
                // enum's integer value.
                Field f = fields.FirstOrDefault(delegate (Field F)
                {
                    return F.PredefinedFieldId == (int)requiredPredefinedFieldType;
                });
                if (f == null)
                {
                    // Missing names are joined in requirement order. A registration form with only
                    // email and password gives "Confirm Password, Register(RegisterSubmit),
                    // Username".
                    if (!string.IsNullOrEmpty(builder.ToString()))
                        builder.Append(", ");
                    if(formType == (int)FormType.Registration && requiredPredefinedFieldType == PredefinedFieldType.RegisterSubmit)
                        builder.Append("Register("+requiredPredefinedFieldType.ToString()+")");
                    else if (formType == (int)FormType.Lead && requiredPredefinedFieldType == PredefinedFieldType.LeadSubmit)
                        builder.Append("Lead Submit");
                    else if (requiredPredefinedFieldType == PredefinedFieldType.ConfirmPassword)
                        builder.Append("Confirm Password");
                    else
                        builder.Append(requiredPredefinedFieldType.ToString());
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Wraps the stored form entity in FormData for the client; this method has no session
        /// access.
        /// </summary>
        [WebMethod]
        public FormData RetrieveFormData(int formId)
        {
            VerticalPlatform.Core.Services.FormService service = ServiceFactory.CreateService<VerticalPlatform.Core.Services.FormService>();
            VerticalPlatform.Core.Data.Entities.Form form = service.RetrieveForm(formId);
            FormData data = new FormData(form);
            return data;
        }

        /// <summary>
        /// Builds a new entity from the client data instead of loading the stored one, so only the
        /// properties set here are sent to SaveForm.
        /// </summary>
        [WebMethod]
        public void SaveFormData(FormData formData)
        {
            VerticalPlatform.Core.Data.Entities.Form form = new VerticalPlatform.Core.Data.Entities.Form();
            form.Id = formData.FormId;
            form.SiteId = formData.SiteId;
            // ContentTypeId must have a value, because .Value is read directly.
            form.ContentType = (ContentType)formData.ContentTypeId.Value;
            form.ContentId = formData.ContentId;            
            // The definition is always saved as serialized XML and the form as enabled, whatever
            // the earlier state was.
            form.SavedAsXml = true;
            form.Definition = formData.UIForm.Serialize();            
            form.Enabled = true;
            form.Name = formData.Name;
            VerticalPlatform.Core.Services.FormService service = ServiceFactory.CreateService<VerticalPlatform.Core.Services.FormService>();
            service.SaveForm(form);
        }

        /// <summary>
        /// Deletes the form record by id through the core form service.
        /// </summary>
        [WebMethod]
        public void DeleteFormData(int formId)
        {
            VerticalPlatform.Core.Services.FormService service = ServiceFactory.CreateService<VerticalPlatform.Core.Services.FormService>();
            service.DeleteForm(formId);
        }

        /// <summary>
        /// Checks that the review form contains the field named "title" marked as required. Returns
        /// an instruction fragment when it does not, and an empty string when it does.
        /// </summary>
        [WebMethod]
        public string ValidateReviewFormData(int[] fieldIds, VerticalPlatform.UI.Forms.Core.Form reviewForm)
        {
            FieldService service = ServiceFactory.CreateService<FieldService>();

            bool titleRequired = false;
            foreach (int id in fieldIds)
            {
                Field field = service.GetField(id);
                // The name match ignores case, and only the first field named title is checked. If
                // no id names a title field, titleRequired stays false and the message is
                // returned.
                if (string.Equals(field.FieldText, "title", StringComparison.InvariantCultureIgnoreCase))
                {
                    titleRequired = IsTitleRequiredAdded(reviewForm.Children,id);
                    break;
                }
            }            

            StringBuilder builder = new StringBuilder();
            if (!titleRequired)
            {
                builder.Append("'Title' textbox field and select the 'IsRequired' property. ");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Searches depth-first through Page and Panel children and returns true at the first UI
        /// field with a matching Id that is marked IsRequired. For example, Page → Panel → Field 9
        /// (required) with fieldId 9 gives true. Other element types are not searched into.
        /// </summary>
        private bool IsTitleRequiredAdded(FormElement[] formElements,int fieldId)
        {
            bool added = false;
            for (int i = 0; i < formElements.Length; i++)
            {
                if (formElements[i] is Page)
                {
                    Page page = formElements[i] as Page;
                    added = IsTitleRequiredAdded(page.Children,fieldId);
                    if (added)
                        return added;
                }
                else if (formElements[i] is Panel)
                {
                    Panel panel = formElements[i] as Panel;
                    added = IsTitleRequiredAdded(panel.Children,fieldId);
                    if (added)
                        return added;
                }
                else if (formElements[i] is VerticalPlatform.UI.Forms.Core.Field)
                {
                    VerticalPlatform.UI.Forms.Core.Field field = formElements[i] as VerticalPlatform.UI.Forms.Core.Field;
                    if (field.Id == fieldId && field.IsRequired)
                    {
                        return true;
                    }
                }
            }
            return added;
        }
    }
}
