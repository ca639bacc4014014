<%@ Page Language="C#" Inherits="EvlaRix.Platform.Report.ContentMetadataReport" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/Platform/Report/ReportPager.ascx" TagPrefix="uc" TagName="ReportPager" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1 id="hdrContentMetadataReport" runat="server">Content Metadata</h1>
    <p>
        <asp:Label ID="lblVertical" runat="server" AssociatedControlID="ddlVertical" Text="Site:" Visible="false" />
        <asp:DropDownList ID="ddlVertical" runat="server" DataTextField="Name" DataValueField="Id" AutoPostBack="true"
            OnSelectedIndexChanged="ddlVertical_SelectedIndexChanged" Visible="false" />
        <asp:Label ID="lblContentType" runat="server" AssociatedControlID="ddlContentType" Text="Content type:" />
        <asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" />
    </p>
    <uc:ReportPager ID="rpReportPager" runat="server" />
    <asp:ObjectDataSource ID="ContentDataSource" runat="server" TypeName="EvlaRix.Platform.Report.ContentMetadataManager"
        SelectMethod="GetContentMetadata" OnSelected="ContentDataSource_Selected">
        <SelectParameters>
            <asp:ControlParameter Name="siteId" ControlID="ddlVertical" PropertyName="SelectedValue" Type="String" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="contentTypeId" ControlID="ddlContentType" PropertyName="SelectedValue" Type="String" ConvertEmptyStringToNull="false" />
            <asp:Parameter Name="totalRecords" Type="Int32" Direction="Output" />
            <asp:ControlParameter Name="pageStart" ControlID="rpReportPager" PropertyName="StartingRowNumber" Type="Int32" />
            <asp:ControlParameter Name="recordsPerPage" ControlID="rpReportPager" PropertyName="RecordsPerPage" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <rsweb:ReportViewer ID="rvContentMetadataReportViewer" runat="server" Width="100%">
        <LocalReport ReportPath="Platform/Report/ContentMetadataReport.rdlc">
            <DataSources>
                <rsweb:ReportDataSource DataSourceId="ContentDataSource" Name="ContentMetadata" />
            </DataSources>
        </LocalReport>
    </rsweb:ReportViewer>
</asp:Content>
