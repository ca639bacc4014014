<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleCustomPropertyEditor" %>
<asp:Label ID="lblCustomProp" runat="server" Text="Custom properties" CssClass="sectionTitle" Visible="false" />
<asp:GridView ID="gvCustomProperty" runat="server" AutoGenerateColumns="false" ShowHeader="false" GridLines="None" OnRowDataBound="gvCustomProperty_RowDataBound">
    <Columns>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:Label ID="lblPropertyName" runat="server" AssociatedControlID="txtPropertyValue" />
                <asp:Label ID="lblCustomPropertyId" runat="server" Visible="false" />
                <asp:Label ID="lblArticleCustomPropertyId" runat="server" Visible="false" />
                <asp:Label ID="lblIsNullable" runat="server" Visible="false" />
                <asp:Label ID="lblValidatorDataType" runat="server" Visible="false" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate><asp:TextBox ID="txtPropertyValue" runat="server" /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
