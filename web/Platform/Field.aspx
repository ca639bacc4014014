<%@ Page Language="C#" Inherits="EvlaRix.Platform.Field" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <%-- A field is added or edited through FormService.asmx (Js/Field.js), a list field's options after its save; btnHidden reloads the list. --%>
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <p>
        <asp:Literal ID="ltlLeadType" runat="server" Text="Lead type: " />
        <asp:DropDownList ID="ddlLeadType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLeadType_SelectedIndexChanged" />
        <asp:HyperLink ID="lnkDesign" runat="server" Text="Design lead form" />
        <asp:HyperLink ID="lnkDesignForLoggedInUser" runat="server" Text="Design lead form for logged in user" />
    </p>
    <asp:GridView ID="gvField" runat="server" AutoGenerateColumns="false" EmptyDataText="No fields."
        OnRowDataBound="gvField_RowDataBound" OnRowCommand="gvField_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlFieldId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Text"><ItemTemplate><asp:Literal ID="ltlFieldText" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Abbreviation"><ItemTemplate><asp:Literal ID="ltlFieldTextAbbreviation" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Literal ID="ltlFieldDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Literal ID="ltlFieldType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Lead type"><ItemTemplate><asp:Literal ID="ltlLeadType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Predefined field"><ItemTemplate><asp:Literal ID="ltlPredefinedField" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnEnable" runat="server" CommandName="EnableField"><asp:Image ID="imgEnable" runat="server" /></asp:LinkButton>
                    <asp:Literal ID="ltlEdit" runat="server" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteField" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><button type="button" id="fieldAdd">Add New Field</button> <span id="fieldMessage"></span></p>
    <div id="fieldEditor" style="display: none">
        <table class="form">
            <tr class="fieldAddOnly"><th>Type</th><td><select id="fieldType"><option value="21">Text</option><option value="24">Text area</option>
                <option value="22">Select list</option><option value="25">Check list</option><option value="26">Radio list</option>
                <option value="31">Check box</option><option value="30">Date picker</option></select></td></tr>
            <tr class="fieldAddOnly"><th>Predefined field</th><td id="fieldPredefined"></td></tr>
            <tr><th>Text</th><td><input type="text" id="fieldText" /></td></tr>
            <tr><th>Abbreviation</th><td><input type="text" id="fieldTextAbbreviation" /></td></tr>
            <tr><th>Description</th><td><input type="text" id="fieldDescription" /></td></tr>
            <tr><th>Enabled</th><td><input type="checkbox" id="fieldEnabled" /></td></tr>
        </table>
        <button type="button" id="fieldSave">Save</button> <button type="button" id="fieldCancel">Cancel</button>
    </div>
    <div id="fieldOptions" style="display: none">
        <h2>Options of <span id="fieldOptionsOf"></span></h2>
        <ul id="fieldOptionList"></ul>
        <input type="text" id="fieldOptionValue" /> <button type="button" id="fieldOptionAdd">Add Option</button>
        <p>Preview: <span id="fieldOptionsPreview"></span></p>
        <button type="button" id="fieldOptionsDone">Done</button>
    </div>
    <asp:Button ID="btnHidden" runat="server" OnClick="btnHidden_Click" Style="display: none" />
    <script src="<%= ResolveUrl("~/Js/Field.js") %>" type="text/javascript"></script>
</asp:Content>
