/*
 * Builds a public lead form at page init from a stored definition chosen by the lfid query string,
 * emitting literal HTML and ASP.NET input controls into phContent strictly in document order.
 * AddFormElements picks either one list or one list per page, AddElements recurses through panels
 * by nesting level, and AddField dispatches each field to a type-specific builder. Labels are
 * paired with neighbouring inputs afterwards, by finding the label's LiteralControl by ID and
 * rewriting its text. The shared _startupScript buffer is filled during OnInit and registered once
 * in OnPreRender, so that order of page events is required.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.UI.Forms.Core;
using Field = VerticalPlatform.UI.Forms.Core.Field;
using Form = VerticalPlatform.UI.Forms.Core.Form;

namespace EvlaRix.Rapid
{
	public partial class PublicLeadForm : PageBase
	{
		#region Members

		/// <summary>
		/// Each page instance creates its own services; _fieldService is used by every input
		/// builder to load the stored field whose Id becomes part of the control ID.
		/// </summary>
		LeadService _leadService = ServiceFactory.CreateService<LeadService>();
		FieldService _fieldService = ServiceFactory.CreateService<FieldService>();
		UserService _userService = ServiceFactory.CreateService<UserService>();
		/// <summary>
		/// Filled only by AddFormElements for paged forms and flushed as one startup script in
		/// OnPreRender.
		/// </summary>
		StringBuilder _startupScript = new StringBuilder();

		#endregion

		#region Properties

		protected override AdminSubsystem Subsystem
		{
			get { return AdminSubsystem.PublicWebSite; }
		}

		protected override AdminOperation Operation
		{
			get { return AdminOperation.Read; }
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Building in OnInit rather than Load lets the dynamically added server controls exist
		/// before view state and postback data are loaded, which ASP.NET needs for dynamic
		/// controls.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// A missing or empty lfid renders nothing; a non-numeric value makes int.Parse throw a
			// FormatException.
			if (!string.IsNullOrEmpty(Request.QueryString["lfid"]))
			{
				int lfid = int.Parse(Request.QueryString["lfid"], System.Globalization.CultureInfo.InvariantCulture);
				LeadForm leadForm = _leadService.GetLeadForm(lfid);

				// When no lead form comes back, the placeholder stays empty.
				if (leadForm != null)
				{
					Form form = VerticalPlatform.UI.Forms.Core.Form.Deserialize(leadForm.Definition);

					// Example: a form CssClass of "wide" gives class "formHolder module wide".
					string divClass = "formHolder module";
					if (!string.IsNullOrEmpty(form.CssClass))
					{
						divClass = divClass + " " + form.CssClass;
					}
					phContent.Controls.Add(new LiteralControl("<div class=\"" + divClass + "\">"));
					phContent.Controls.Add(new LiteralControl("<h1>" + form.Title + "</h1>"));

					AddFormElements(form.Children);

					//Close html
					phContent.Controls.Add(new LiteralControl("</div>"));
				}
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// The buffer is empty for single-list forms, so no script is registered for them.
			if (_startupScript.Length > 0)
			{
				// The "ClientEvents" key keeps the script from being registered twice; the final
				// true argument makes ASP.NET wrap it in script tags.
				if (!Page.ClientScript.IsStartupScriptRegistered("ClientEvents"))
				{
					Page.ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "ClientEvents", _startupScript.ToString(), true);
				}
			}
		}

		#endregion

		#region Methods

		#region Forms

		/// <summary>
		/// The layout is decided by the first element alone: if it is not a Page, the whole array
		/// becomes one list with id "p"; otherwise each Page becomes its own list "p_i" and any
		/// non-Page element in the array is skipped. An empty array renders nothing.
		/// </summary>
		private void AddFormElements(FormElement[] elements)
		{
			if (elements.Length > 0)
			{
				if (!(elements[0] is VerticalPlatform.UI.Forms.Core.Page))
				{
					string parentId = "p";
					phContent.Controls.Add(new LiteralControl("<ul id=\"" + parentId + "\" class=\"formList\">"));

					// Top-level calls start at level 0 with an empty list id, and the list id
					// doubles as the page id used by buttons.
					AddElements(elements, 0, parentId, string.Empty, parentId);
					phContent.Controls.Add(new LiteralControl("</ul>"));
				}
				else
				{
					for (int i = 0; i < elements.Length; i++)
					{
						VerticalPlatform.UI.Forms.Core.Page page = elements[i] as VerticalPlatform.UI.Forms.Core.Page;
						if (page != null)
						{
							string parentId = "p_" + i;
							phContent.Controls.Add(new LiteralControl("<ul id=\"" + parentId + "\" class=\"formList\">"));
							AddElements(page.Children, 0, parentId, string.Empty, parentId);
							phContent.Controls.Add(new LiteralControl("</ul>"));

							// This branch is entered only when element 0 is a Page, so it always
							// queues ShowPage('p_0') for the first page.
							if (i == 0)
							{
								_startupScript.Append("ShowPage('" + parentId + "');");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Levels mean nesting depth: level 0 panels become li items, level 1 panels an
		/// inputElements div, level 2 a oneColumn or twoColumn div, level 3 a column1 or column2
		/// div. Field pairing state lives in locals, so a label pairs only with a field in the same
		/// sibling array.
		/// </summary>
		private void AddElements(FormElement[] elements, int level, string parentId, string listId, string pageId)
		{
			string lastLabelId = string.Empty;
			FieldType lastFieldType = default(FieldType);
			bool isLastFieldRequired = false;
			for (int i = 0; i < elements.Length; i++)
			{
				// Children normally go one level deeper; a two-column top-level panel emits the
				// level 1 and 2 wrappers itself and raises this to 3 so its children land directly
				// at the column level.
				int offset = 1;

				// Example: parentId "p_0" and index 2 give "p_0_2", which is also the id AddLabel
				// builds.
				string elementId = parentId + "_" + i;

				if (elements[i] is VerticalPlatform.UI.Forms.Core.Panel)
				{
					VerticalPlatform.UI.Forms.Core.Panel panel = elements[i] as VerticalPlatform.UI.Forms.Core.Panel;
					if (level == 0)
					{
						// A top-level panel whose only child is a BreakLine is flattened: AddBreak
						// emits its own li, and continue skips the panel wrapper and its closing
						// tags.
						if (panel.Children != null
							&& panel.Children.Length == 1)
						{
							Field field = panel.Children[0] as Field;
							if (field != null
								&& field.FieldType == FieldType.BreakLine)
							{
								bool isRequired;
								AddField(field, level + 1, elementId, i, out isRequired, pageId);
								continue;
							}
							else
							{
								string divClass = "module";
								if (!string.IsNullOrEmpty(panel.CssClass))
								{
									divClass = divClass + " " + panel.CssClass;
								}
								if (panel.Collapsible)
								{
									divClass += " collapsible";
								}
								listId = elementId;
								phContent.Controls.Add(new LiteralControl("<li id=\"" + elementId + "\" class=\"" + divClass + "\">"));

								//Create two columns
								if (panel.Columns == 2)
								{
									phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
									phContent.Controls.Add(new LiteralControl("<div class=\"twoColumn module\">"));

									// Example: a level 0 panel with Columns 2 sends its children
									// to level 3, where child 0 becomes column1 and child 1
									// column2.
									offset = 3;
								}
							}
						}
						else
						{
							string divClass = "module";
							if (!string.IsNullOrEmpty(panel.CssClass))
							{
								divClass = divClass + " " + panel.CssClass;
							}
							if (panel.Collapsible)
							{
								divClass += " collapsible";
							}
							listId = elementId;
							phContent.Controls.Add(new LiteralControl("<li id=\"" + elementId + "\" class=\"" + divClass + "\">"));

							//Create two columns
							if (panel.Columns == 2)
							{
								phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
								phContent.Controls.Add(new LiteralControl("<div class=\"twoColumn module\">"));

								offset = 3;
							}
						}
					}
					else if (level == 1)
					{
						//Create only one column
						phContent.Controls.Add(new LiteralControl("<div class=\"inputElements\">"));
					}
					else if (level == 2)
					{
						string divClass = "oneColumn";
						if (panel.Columns == 2)
						{
							divClass = "twoColumn";
						}
						phContent.Controls.Add(new LiteralControl("<div class=\"" + divClass + " module\">"));
					}
					else if (level == 3)
					{
						string divClass = "column1";
						// Only index 1 becomes column2; index 0 and any later index get column1.
						if (i == 1)
						{
							divClass = "column2";
						}
						phContent.Controls.Add(new LiteralControl("<div id=\"" + elementId + "\" class=\"" + divClass + "\">"));
					}
					else
					{
						// Panels deeper than level 3 end this call, so neither this panel nor any
						// later sibling in the array is rendered.
						return;
					}

					//Add Children
					if (panel.Children.Length > 0)
					{
						AddElements(panel.Children, level + offset, elementId, listId, pageId);
					}

					//Close html 
					if (level == 0)
					{
						if (panel.Columns == 2)
						{
							phContent.Controls.Add(new LiteralControl("</div>"));
							phContent.Controls.Add(new LiteralControl("</div>"));
						}

						phContent.Controls.Add(new LiteralControl("</li>"));
					}
					else
					{
						phContent.Controls.Add(new LiteralControl("</div>"));
					}
				}
				else if (elements[i] is Field)
				{
					Field field = elements[i] as Field;

					FieldType currentType = default(FieldType);

					string currentLabelId = string.Empty;
					bool isCurrentFieldRequired = false;
					// Seeding the last-field values with the first field's own values turns the
					// pairing switch into a no-op for it, since no type pairs with itself.
					if (i == 0)
					{
						lastFieldType = field.FieldType;

						bool isRequired;
						lastLabelId = AddField(field, level, parentId, i, out isRequired, pageId);
						isLastFieldRequired = isRequired;

						currentType = lastFieldType;
						currentLabelId = lastLabelId;
						isCurrentFieldRequired = isLastFieldRequired;
					}
					else
					{
						currentType = field.FieldType;

						bool isRequired;
						currentLabelId = AddField(field, level, parentId, i, out isRequired, pageId);
						isCurrentFieldRequired = isRequired;
					}

					// A Label followed by an input gets a for attribute pointing at that input and
					// an asterisk if the input is required; an input followed by a Label points
					// the later label back at the earlier input. RadioList, Description and the
					// other types never pair. CheckList returns an empty id, so its label gets
					// only the asterisk.
					switch (lastFieldType)
					{
						case FieldType.Label:
							{
								switch (currentType)
								{
									case FieldType.Text:
									case FieldType.Select:
									case FieldType.TextArea:
									case FieldType.DatePicker:
									case FieldType.CheckList:
										{
											SetLabelAttributes(lastLabelId, currentLabelId, isCurrentFieldRequired);
										}
										break;
								}
							}
							break;

						case FieldType.Text:
						case FieldType.Select:
						case FieldType.CheckList:
						case FieldType.TextArea:
						case FieldType.DatePicker:
							{
								switch (currentType)
								{
									case FieldType.Label:
										{
											SetLabelAttributes(currentLabelId, lastLabelId, isLastFieldRequired);
										}
										break;
								}
							}
							break;
					}

					// Shifting current into last means any field in between, such as a
					// Description, breaks the pairing of a label with the input after it.
					lastFieldType = currentType;
					lastLabelId = currentLabelId;
					isLastFieldRequired = isCurrentFieldRequired;
				}
			}
		}

		/// <summary>
		/// The label must already be in phContent with the ID AddLabel gave it, or nothing changes.
		/// Example: for "ctl_x" turns &lt;label id=...&gt; into &lt;label for="ctl_x"  id=...&gt;,
		/// and required adds &lt;strong&gt;*&lt;/strong&gt; before &lt;/label&gt;.
		/// </summary>
		private void SetLabelAttributes(string labelId, string elementId, bool isRequired)
		{
			LiteralControl lc = phContent.FindControl(labelId) as LiteralControl;
			if (lc != null)
			{
				string elementString = lc.Text;
				if (!string.IsNullOrEmpty(elementId))
				{
					elementString = elementString.Replace("<label", "<label for=\"" + elementId + "\" ");
				}
				if (isRequired)
				{
					elementString = elementString.Replace("</label>", " <strong>*</strong></label>");
				}

				lc.Text = elementString;
			}
		}

		/// <summary>
		/// Returns the id a neighbouring label should point at: the label's own ID for Label, the
		/// input's ClientID for Text, Select, TextArea and DatePicker, and an empty string
		/// otherwise. isRequired stays false for types whose builder does not set it, and unlisted
		/// types add nothing.
		/// </summary>
		private string AddField(Field field, int level, string parentId, int index, out bool isRequired, string pageId)
		{
			isRequired = false;

			string labelId = string.Empty;
			switch (field.FieldType)
			{
				case FieldType.Label:
					labelId = AddLabel(field, parentId, index);
					break;

				case FieldType.Text:
					labelId = AddTextBox(field, level, out isRequired);
					break;

				case FieldType.Select:
					labelId = AddDropDownList(field, level, out isRequired);
					break;

				case FieldType.Description:
					labelId = AddDescription(field);
					break;

				case FieldType.TextArea:
					labelId = AddTextArea(field, level, out isRequired);
					break;

				case FieldType.CheckList:
					labelId = AddCheckBoxList(field, level, out isRequired);
					break;

				case FieldType.RadioList:
					labelId = AddRadioButtonList(field, level);
					break;

				case FieldType.HtmlElement:
					labelId = AddHtml(field);
					break;

				case FieldType.Button:
					labelId = AddButton(field, pageId);
					break;

				case FieldType.BreakLine:
					labelId = AddBreak(field);
					break;

				case FieldType.DatePicker:
					labelId = AddDatePicker(field, level, out isRequired);
					break;
			}

			return labelId;
		}

		/// <summary>
		/// The ID is set on the LiteralControl itself so SetLabelAttributes can find it and rewrite
		/// its text later.
		/// </summary>
		private string AddLabel(Field field, string parentId, int index)
		{
			string labelId = parentId + "_" + index;
			StringBuilder sb = new StringBuilder();
			sb.Append("<label id=\"" + labelId + "\" class=\"description\">");
			sb.Append(field.FieldText);
			sb.Append("</label>");

			LiteralControl lc = new LiteralControl();
			lc.ID = labelId;
			lc.Text = sb.ToString();
			phContent.Controls.Add(lc);

			return labelId;
		}

		/// <summary>
		/// Only the stored field's Id is used, forming the control ID "ctl_" plus that Id.
		/// </summary>
		private string AddTextBox(Field field, int level, out bool isRequired)
		{
			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);

			isRequired = field.IsRequired;

			TextBox tb = new TextBox();
			string elementId = "ctl_" + dbField.Id;
			tb.ID = elementId;
			tb.CssClass = field.CssClass;

			if (!string.IsNullOrEmpty(field.PlaceHolder))
			{
				tb.Attributes["placeholder"] = field.PlaceHolder;
			}

			// Fields directly inside a top-level panel sit at level 1 and get their own
			// inputElements wrapper; deeper fields rely on the panel's wrappers.
			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
			}

			phContent.Controls.Add(tb);

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			// ClientID is read after the control is added to the tree, so it includes any
			// naming-container prefix and matches the id rendered in the HTML.
			return tb.ClientID;
		}

		private string AddDropDownList(Field field, int level, out bool isRequired)
		{
			DropDownList ddl = new DropDownList();

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
			}

			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);

			isRequired = field.IsRequired;

			string elementId = "ctl_" + dbField.Id;
			ddl.ID = elementId;
			ddl.CssClass = field.CssClass;

			string placeholder = field.PlaceHolder;
			// AppendDataBoundItems keeps the prompt item added next when DataBind adds the
			// options; the prompt has an empty value, so choosing it posts an empty string.
			ddl.AppendDataBoundItems = true;
			if (string.IsNullOrEmpty(placeholder))
			{
				ddl.Items.Add(new ListItem("Select", string.Empty));
			}
			else
			{
				ddl.Items.Add(new ListItem(placeholder, string.Empty));
			}

			// Options come from the field's own option list unless the stored field is predefined;
			// Country and Salutation get their own lists, and any other predefined id leaves only
			// the prompt item.
			if (dbField.PredefinedFieldId == null)
			{
				FieldOptionCollection items = _fieldService.GetFieldOptions(field.Id);
				ddl.DataTextField = "FieldOptionValue";
				ddl.DataValueField = "Id";
				ddl.DataSource = items;
				ddl.DataBind();
			}
			else
			{
				if (dbField.PredefinedFieldId == (int)PredefinedFields.Country)
				{
					CountryCollection items = _userService.GetEnabledCountries();
					ddl.DataTextField = "Name";
					ddl.DataValueField = "Id";
					ddl.DataSource = items;
					ddl.DataBind();
				}

				if (dbField.PredefinedFieldId == (int)PredefinedFields.Salutation)
				{
					var items = _userService.GetSalutations();

					ddl.DataTextField = "Text";
					ddl.DataValueField = "Id";
					ddl.DataSource = items;
					ddl.DataBind();
				}
			}

			phContent.Controls.Add(ddl);
			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			return ddl.ClientID;
		}

		private string AddDescription(Field field)
		{
			phContent.Controls.Add(new LiteralControl("<p class=\"helper\">" + field.FieldText + "</p>"));
			return string.Empty;
		}

		private string AddTextArea(Field field, int level, out bool isRequird)
		{
			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);

			isRequird = field.IsRequired;

			string elementId = "ctl_" + dbField.Id;
			TextBox tb = new TextBox();
			tb.ID = elementId;
			tb.CssClass = field.CssClass;

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
			}
			// The only difference from AddTextBox is the multiline mode, which renders a textarea.
			tb.TextMode = TextBoxMode.MultiLine;

			phContent.Controls.Add(tb);

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			return tb.ClientID;
		}

		private string AddRadioButtonList(Field field, int level)
		{
			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
			}

			// Example of the column split: 5 options with Columns 2 put options 1 to 3 in column1,
			// since (5+1)/2 is 3, and options 4 to 5 in column2. With Columns 1 all options go in
			// one run without a column div, and Columns 0 renders no options.
			if (field.Columns == 2)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"twoColumn module\">"));
			}

			FieldOptionCollection items = _fieldService.GetFieldOptions(field.Id);
			RadioButton radButton = null;
			for (int j = 1; j <= field.Columns; j++)
			{
				if (field.Columns > 1)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"column" + j + "\">"));
				}

				//Next column
				int itemIndex = 1;
				int lastIndex = items.Count;

				if (field.Columns == 2)
				{
					lastIndex = (items.Count + 1) / 2;
				}
				if (j == 2)
				{
					itemIndex = lastIndex + 1;
					lastIndex = items.Count;
				}

				for (int i = itemIndex; i <= lastIndex; i++)
				{
					radButton = new RadioButton();
					radButton.Text = items[i - 1].FieldOptionValue;
					radButton.ID = "ct1_" + dbField.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + items[i - 1].Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
					// A shared GroupName makes the browser treat every option of this field as one
					// radio group.
					radButton.GroupName = "rdbGrp" + dbField.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);

					var c = radButton.LabelAttributes;
					c.Add("class", "choice");

					phContent.Controls.Add(radButton);
				}

				if (field.Columns > 1)
				{
					phContent.Controls.Add(new LiteralControl("</div>"));
				}
			}

			if (field.Columns == 2)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			return string.Empty;
		}

		private string AddCheckBoxList(Field field, int level, out bool isRequired)
		{
			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);

			isRequired = field.IsRequired;

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
			}

			if (field.Columns == 2)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"twoColumn module\">"));
			}

			FieldOptionCollection items = _fieldService.GetFieldOptions(field.Id);
			CheckBox chk = null;
			for (int j = 1; j <= field.Columns; j++)
			{
				if (field.Columns > 1)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"column" + j + "\">"));
				}

				//Second column
				int itemIndex = 1;
				int lastIndex = items.Count;

				if (field.Columns == 2)
				{
					lastIndex = (items.Count + 1) / 2;
				}
				if (j == 2)
				{
					itemIndex = lastIndex + 1;
					lastIndex = items.Count;
				}

				for (int i = itemIndex; i <= lastIndex; i++)
				{
					chk = new CheckBox();
					// Each checkbox input gets the option id as value and the same name for every
					// option of the field, so checked options post under one name.
					chk.ID = "ctl_" + dbField.Id + "_" + items[i - 1].Id;
					chk.Text = items[i - 1].FieldOptionValue;

					string optionId = items[i - 1].Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
					chk.InputAttributes.Add("value", optionId);
					chk.InputAttributes.Add("name", "ctl_" + dbField.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
					chk.InputAttributes.Add("class", "checkbox");

					phContent.Controls.Add(chk);
				}

				if (field.Columns > 1)
				{
					phContent.Controls.Add(new LiteralControl("</div>"));
				}
			}

			if (field.Columns == 2)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			return string.Empty;
		}

		private string AddHtml(Field field)
		{
			phContent.Controls.Add(new LiteralControl("<li class=\"paragraph module\">"));
			// Newlines are removed from the text before it is wrapped in the paragraph.
			phContent.Controls.Add(new LiteralControl("<p>" + field.FieldText.Replace("\n", string.Empty) + "</p>"));
			phContent.Controls.Add(new LiteralControl("</li>"));

			return string.Empty;
		}

		private string AddBreak(Field field)
		{
			phContent.Controls.Add(new LiteralControl("<li class=\"sectionBreak module\">"));
			// Title and text are each emitted only when non-empty, so a bare break renders an
			// empty li.
			if (!string.IsNullOrEmpty(field.FieldTitle))
			{
				phContent.Controls.Add(new LiteralControl("<h3>" + field.FieldTitle + "</h3>"));
			}
			if (!string.IsNullOrEmpty(field.FieldText))
			{
				phContent.Controls.Add(new LiteralControl("<p>"));
				phContent.Controls.Add(new LiteralControl(field.FieldText));
				phContent.Controls.Add(new LiteralControl("</p>"));
			}
			phContent.Controls.Add(new LiteralControl("</li>"));

			return string.Empty;
		}

		/// <summary>
		/// Renders the same plain TextBox as AddTextBox with the same ID scheme; nothing here adds
		/// date-specific markup.
		/// </summary>
		private string AddDatePicker(Field field, int level, out bool isRequired)
		{
			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);

			isRequired = field.IsRequired;

			string elementId = "ctl_" + dbField.Id;
			TextBox tb = new TextBox();
			tb.ID = elementId;
			tb.CssClass = field.CssClass;

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
			}

			phContent.Controls.Add(tb);

			if (level == 1)
			{
				phContent.Controls.Add(new LiteralControl("</div>"));
			}

			return tb.ClientID;
		}

		private string AddButton(Field field, string pageId)
		{
			VerticalPlatform.Core.Data.Entities.Field dbField = _fieldService.GetField(field.Id);
			// A submit button becomes a plain HTML input type=button labelled with the
			// definition's FieldText, not a server control, so clicking it does not post back
			// through ASP.NET.
			if (dbField.PredefinedFieldId.Value == (int)PredefinedFields.ButtonSubmit)
			{
				phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
				//Add Button	
				phContent.Controls.Add(new LiteralControl("<input type=\"button\" " +
					"class=\"common_text_button\" value=\"" + field.FieldText + "\">" + " "));
				phContent.Controls.Add(new LiteralControl("</div>"));
			}
			else
			{
				Button btn = new Button();
				btn.Text = dbField.FieldText;
				btn.CssClass = "common_text_button";
				// Including the page id keeps button IDs unique when the same field appears on
				// several pages.
				btn.ID = "btn_" + pageId + "_" + dbField.Id;

				#region Show/Hide if multipage

				if (dbField.PredefinedFieldId.Value == (int)PredefinedFields.ButtonPageSubmit)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));
					//Add Button	
					phContent.Controls.Add(btn);
					phContent.Controls.Add(new LiteralControl("</div>"));
				}
				else if (dbField.PredefinedFieldId.Value == (int)PredefinedFields.ButtonPageStartSubmit)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));

					//Add Button	
					phContent.Controls.Add(btn);
					phContent.Controls.Add(new LiteralControl("</div>"));
				}
				else if (dbField.PredefinedFieldId.Value == (int)PredefinedFields.ButtonPageContinue)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));

					//Add Button	
					phContent.Controls.Add(btn);
					// The onclick returns the result of Next, so the browser cancels the postback
					// when that function returns false.
					btn.Attributes.Add("onclick", "return Next('" + pageId + "')");

					phContent.Controls.Add(new LiteralControl("</div>"));
				}
				else if (dbField.PredefinedFieldId.Value == (int)PredefinedFields.ButtonPageStartContinue)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));

					//Add Button	
					phContent.Controls.Add(btn);
					btn.Attributes.Add("onclick", "return Next('" + pageId + "')");

					phContent.Controls.Add(new LiteralControl("</div>"));
				}
				else if (dbField.PredefinedFieldId.Value == (int)PredefinedFields.ButtonPageBack)
				{
					phContent.Controls.Add(new LiteralControl("<div class=\"inputElements module\">"));

					//Set Button 					
					phContent.Controls.Add(btn);
					// Back buttons call Prev with this page's id instead of Next; a stored id
					// matching none of these branches creates a button but never adds it to the
					// page.
					btn.Attributes.Add("onclick", "return Prev('" + pageId + "')");

					phContent.Controls.Add(new LiteralControl("</div>"));
				}

				#endregion
			}

			return string.Empty;
		}

		#endregion

		#endregion
	}
}
