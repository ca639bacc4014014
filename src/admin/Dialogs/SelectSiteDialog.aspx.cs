/*
 * Lets an admin user pick the site to work on from a drop-down list, grouped under disabled
 * site-type headings. OnLoad fills the list on the first request, showing only sites the user may
 * access. Super users also get a "<New Site>" entry. OnOk stores the chosen site in
 * AdminContext.Current.Site and sets the parent redirect. A choice of "-1" clears the site and
 * goes to the add-site page instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.Extensions;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web.UI.DataControlTypes;
using VerticalPlatform.Admin.Web.UI.DataControlTypes.Extensions;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix
{
	public class SelectSiteDialog : DialogBase
	{
		protected Label lblSite;
		protected DropDownList ddlSite;
		protected RequiredFieldValidator rfvSite;

		public override string Title
		{
			get
			{
				return "Select Site";
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// The list is built only on the first request, not on postbacks.
			if (!this.IsPostBack)
			{
				SiteService siteService = ServiceFactory.CreateService<SiteService>();

				SiteCollection siteCollection = siteService.GetSiteList();

				SiteTypeCollection siteTypeCollection = siteService.GetSiteTypeList();

				if (AdminContext.IsSuperUser)
				{
					// OnOk treats the value "-1" as a request to create a new site.
					this.ddlSite.Items.Add(new ListItem("<New Site>", "-1"));
				}
				
				foreach (SiteType siteType in siteTypeCollection)
				{
					IOrderedEnumerable<Site> sites2list = siteCollection.Where(s => s.SiteTypeId == siteType.Id).OrderBy(s => s.Name);
					
					if (sites2list.Count() > 0)
					{
						// Heading items carry an empty value and are disabled so they cannot be
						// chosen. They are removed again below if no site under them passes the
						// access check.
						ListItem siteTypeItem = new ListItem(siteType.SiteTypeName, string.Empty);
						siteTypeItem.Attributes.Add("disabled", "disabled");
						this.ddlSite.Items.Add(siteTypeItem);

						bool isAdded = false;
						
						// Users with an AspnetUserId are checked with HasSiteRole. All others are
						// checked with HasSiteADMapping.
						if (AdminContext.Current.LoggedUser.AspnetUserId.HasValue)
						{
							foreach (Site s in sites2list)
							{
								if (AdminContext.IsSuperUser || AdminContext.HasSiteRole(s.Id))
								{
									// HtmlDecode turns the four entities into non-breaking space
									// characters, so site names appear indented under their type
									// heading.
									this.ddlSite.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + s.Name, s.Id.ToString(CultureInfo.InvariantCulture)));

									isAdded = true;
								}
							}
						}
						else
						{
							foreach (Site s in sites2list)
							{
								if (AdminContext.IsSuperUser || AdminContext.HasSiteADMapping(s.Id))
								{
									this.ddlSite.Items.Add(new ListItem(Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;") + s.Name, s.Id.ToString(CultureInfo.InvariantCulture)));
									
									isAdded = true;
								}
							}
						}

						if (!isAdded)
						{
							this.ddlSite.Items.Remove(siteTypeItem);
						}
					}
				}
				
				// Preselects the current site. With no site set, super users default to "<New
				// Site>".
				if (AdminContext.Current.Site != null)
				{
					this.ddlSite.SelectedValue = AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture);
				}
				else if (AdminContext.IsSuperUser)
				{
					this.ddlSite.SelectedValue = "-1";
				}
			}
		}

		public override DialogButtons Buttons
		{
			get
			{
				// Cancel is offered only when a site is already set, so a user without one must
				// pick a site.
				if (AdminContext.Current.Site != null)
				{
					return DialogButtons.OkCancel;
				}
				else
				{
					return DialogButtons.Ok;
				}
			}
		}

		public override void OnOk()
		{
			// Nothing happens when no item is selected.
			if (this.ddlSite.SelectedIndex > -1)
			{
				if (this.ddlSite.SelectedValue != "-1")
				{
					int newSiteId = int.Parse(this.ddlSite.SelectedValue, CultureInfo.InvariantCulture);

					SiteService siteService = ServiceFactory.CreateService<SiteService>();

					AdminContext.Current.Site = siteService.GetSite(newSiteId);

					string redirectUrl = string.Empty;

					// The redirectUrl query value is used only if IsLocalUrl accepts it. Otherwise
					// the home page is used.
					if (!string.IsNullOrEmpty(Request.QueryString["redirectUrl"]) && this.IsLocalUrl(Request.QueryString["redirectUrl"]))
					{
						redirectUrl = Request.QueryString["redirectUrl"];
					}
					else
					{
						redirectUrl = Navigation.GetHomePageUrl();
					}

					this.ParentRedirectUrl = redirectUrl;
				}
				else
				{
					AdminContext.Current.Site = null;

					string redirectUrl = Navigation.GetAddSitePageUrl(0);
					
					this.ParentRedirectUrl = redirectUrl;
				}

				// Notifies the dialog host of the OK click after the redirect target is set.
				this.OnDialogEvent(this, DialogEventResult.OkClick, string.Empty, true);
			}
		}

		private bool IsLocalUrl(string url)
		{
			// For example, "//host/x", "/\host" and "\x" are rejected here. "/admin/page.aspx" is
			// accepted as relative below.
			if (url.Any(c => char.IsControl(c)) || url.StartsWith("//", StringComparison.Ordinal) || url.StartsWith("/\\", StringComparison.Ordinal) || url.StartsWith("\\", StringComparison.Ordinal))
			{
				return false;
			}

			Uri uri;

			if (Uri.TryCreate(url, UriKind.Relative, out uri))
			{
				return true;
			}

			// An absolute URL is accepted only for http or https on the same host as the current
			// request, ignoring case.
			return Uri.TryCreate(url, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
				&& string.Equals(uri.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
		}
	}
}
