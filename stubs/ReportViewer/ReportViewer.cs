// Stand-in for Microsoft.Reporting.WebForms (ReportViewer, a renderer that is not served): a plain viewer of a local report.
// It does not read the report definition (ReportPath); before it renders it selects the rows of each data source control
// that LocalReport.DataSources names (an ObjectDataSource, with its own parameters and paging) and shows them as a table,
// one column per public property of the rows.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>
    /// Renders the rows selected by the data source controls named in LocalReport.DataSources as
    /// one plain HTML table, and never reads ReportPath. The Microsoft ReportViewer instead renders
    /// the report definition that ReportPath names.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ReportViewer : WebControl
    {
        private readonly LocalReport _localReport = new LocalReport();
        private readonly ArrayList _rows = new ArrayList();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LocalReport LocalReport
        {
            get { return _localReport; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            _rows.Clear();
            foreach (ReportDataSource dataSource in _localReport.DataSources)
            {
                IDataSource source = this.NamingContainer.FindControl(dataSource.DataSourceId) as IDataSource;
                if (source != null)
                {
                    source.GetView(string.Empty).Select(DataSourceSelectArguments.Empty, data =>
                    {
                        if (data != null)
                        {
                            foreach (object row in data)
                            {
                                _rows.Add(row);
                            }
                        }
                    });
                }
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (_rows.Count == 0)
            {
                writer.Write("No rows.");
                return;
            }

            // The columns come from the public properties of the first row's type, so every row
            // must be of that type. The real viewer takes its columns and formatting from the
            // report's layout.
            PropertyInfo[] columns = _rows[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "report");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (PropertyInfo column in columns)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                writer.WriteEncodedText(column.Name);
                writer.RenderEndTag();
            }

            writer.RenderEndTag();
            foreach (object row in _rows)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (PropertyInfo column in columns)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.WriteEncodedText(Convert.ToString(column.GetValue(row, null), System.Globalization.CultureInfo.CurrentCulture));
                    writer.RenderEndTag();
                }

                writer.RenderEndTag();
            }

            writer.RenderEndTag();
        }
    }

    public class LocalReport
    {
        private readonly ReportDataSourceCollection _dataSources = new ReportDataSourceCollection();

        public string ReportPath { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ReportDataSourceCollection DataSources
        {
            get { return _dataSources; }
        }

        /// <summary>
        /// The rows are selected again each time the viewer renders.
        /// </summary>
        public void Refresh()
        {
        }
    }

    public class ReportDataSource
    {
        public string Name { get; set; }

        public string DataSourceId { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }
}
