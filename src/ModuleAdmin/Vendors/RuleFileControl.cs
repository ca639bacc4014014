/*
 * Shows the rule file stored on the vendor model as a grid and lets an admin upload a replacement.
 * The file text lives in the vendor's RuleFileContent parameter. On init it is split into
 * comma-separated rows and bound. After an upload, the new text is written to that parameter and
 * the grid is rebound. This control only changes the parameter value on the model and does not
 * save it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class RuleFileControl : ControlBase
    {
        /// <summary>
        /// Binding happens in OnInit, so the grid reflects the stored content before load and
        /// postback events run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            SetControlData();
        }

        /// <summary>
        /// With no parameter or an empty value, the grid is bound to an empty list rather than left
        /// unbound.
        /// </summary>
        private void SetControlData()
        {
            VendorParameter fileNameParameter = VendorInfoModel.ParameterList.FirstOrDefault(x => x.ParameterType == ParameterType.RuleFileContent);
            List<List<string>> ruleFileList = new List<List<string>>();

            if (fileNameParameter != null && !string.IsNullOrEmpty(fileNameParameter.ParameterValue))
            {
                ruleFileList = GetRuleFileEntries(fileNameParameter.ParameterValue);
            }

            gvRuleFile.DataSource = ruleFileList;
            gvRuleFile.DataBind();
        }

        /// <summary>
        /// Each data item is one line's list of fields, and fields 2 through 5 fill the labels,
        /// HTML-encoded because they come from uploaded text. Only lines with at least six fields
        /// reach the grid, so those indexes exist.
        /// </summary>
        protected void gvRuleFile_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            List<string> RuleFileParameters = e.Row.DataItem as List<string>;
            if (RuleFileParameters != null)
            {
                Label lblSourceColumnName = (e.Row.FindControl("lblSourceColumnName") as Label);
                if (lblSourceColumnName != null)
                {
                    lblSourceColumnName.Text = HttpUtility.HtmlEncode(RuleFileParameters[2]);
                }

                Label lblColumnType = (e.Row.FindControl("lblColumnType") as Label);
                if (lblColumnType != null)
                {
                    lblColumnType.Text = HttpUtility.HtmlEncode(RuleFileParameters[3]);
                }

                Label lblFieldName = (e.Row.FindControl("lblFieldName") as Label);
                if (lblFieldName != null)
                {
                    lblFieldName.Text = HttpUtility.HtmlEncode(RuleFileParameters[4]);
                }

                Label lblSpecTypeId = (e.Row.FindControl("lblSpecTypeId") as Label);
                if (lblSpecTypeId != null)
                {
                    lblSpecTypeId.Text = HttpUtility.HtmlEncode(RuleFileParameters[5]);
                }
            }
        }

        /// <summary>
        /// Acts only when a file with non-zero length was posted: it reads the whole upload as
        /// UTF-8 text, replaces the RuleFileContent value with it and rebinds the grid from the new
        /// content.
        /// </summary>
        protected void btnAddRuleFile_Click(object sender, EventArgs e)
        {
            if (this.fuRuleFile.PostedFile != null)
            {
                if (this.fuRuleFile.PostedFile.ContentLength > 0)
                {
                    string ruleFileContents = null;

                    // read file into a string
                    using (StreamReader streamReader = new StreamReader(this.fuRuleFile.PostedFile.InputStream, Encoding.UTF8))
                    {
                        ruleFileContents = streamReader.ReadToEnd();
                    }

                    VendorParameter fileContentParameter = VendorInfoModel.GetVendorParameter(ParameterType.RuleFileContent);
                    fileContentParameter.ParameterValue = ruleFileContents;

                    this.SetControlData();
                }
            }
        }

        /// <summary>
        /// Skips the first line as a header, then splits each remaining line on commas and keeps
        /// only lines with six or more fields. For example, a line a,b,c,d,e gives five fields and
        /// is dropped. Quotes get no special treatment, so a comma inside quotes still splits.
        /// </summary>
        private List<List<string>> GetRuleFileEntries(string fileContent)
        {
            List<List<string>> ruleFileEntries = new List<List<string>>();
            if (!string.IsNullOrEmpty(fileContent))
            {
                using (StringReader strReader = new StringReader(fileContent))
                {
                    // The first line is read only to discard it.
                    string line1 = strReader.ReadLine();
                    string line;
                    while ((line = strReader.ReadLine()) != null)
                    {
                        List<string> fields = line.Split(',').ToList<string>();
                        if (fields.Count >= 6)
                        {
                            ruleFileEntries.Add(fields);
                        }
                    }
                }

            }

            return ruleFileEntries;
        }
    }
}
