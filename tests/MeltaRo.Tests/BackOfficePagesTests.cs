using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Pages the code sends to (Software, SurveyItem, StockReg) and a back-office deduction of a member's advance payment.</summary>
    [Collection("Settings")]
    public class BackOfficePagesTests
    {
        [Fact]
        public void ProgramSavedInSoftwareAddLandsOnTheSoftwareListAndIsDeletedThere()
        {
            string n = Shop.Unique("w");
            var stranger = new Site();
            stranger.Get("Manage/Software.aspx");
            Assert.Contains("AdminLogin.aspx", stranger.Url);
            Site admin = Shop.SignIn();
            admin.Get("Manage/SoftwareCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "SCat" + n }, { "ddlSoftCategories", "0" }, { "cbxActive", "on" } });
            string cat = Convert.ToString(Site.Scalar("SELECT CategoryID FROM SoftDown_Category WHERE CategoryName = @n", new SqlParameter("@n", "SCat" + n)));
            admin.Get("Manage/SoftwareAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtSoftwareName", "Soft" + n }, { "txtSoftwareVersion", "1.0" }, { "ddlSoftCategories", cat }, { "txtSoftSize", "120" }, { "txtImages", "img.gif" }, { "txtLogo", "logo.gif" } });
            Assert.Contains("this.location = \"Software.aspx\"", admin.Html);

            string id = Convert.ToString(Site.Scalar("SELECT SoftID FROM SoftDown_SoftInfo WHERE SoftName = @n", new SqlParameter("@n", "Soft" + n)));
            admin.Get("Manage/SoftwareAdd.aspx?SoftID=" + id);
            Assert.Equal("img.gif logo.gif", admin.Field("txtImages") + " " + admin.Field("txtLogo"));
            admin.Get("Manage/Software.aspx");
            Match delete = Regex.Match(admin.Html, "Soft" + n + "(?:(?!__doPostBack).)*SoftwareAdd.aspx\\?SoftID=" + id + "(?:(?!__doPostBack).)*__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline);
            Assert.True(delete.Success, admin.Html);
            admin.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", delete.Groups[1].Value }, { "__EVENTARGUMENT", "" } });
            Assert.DoesNotContain("Soft" + n, admin.Html);
            Assert.Null(Site.Scalar("SELECT SoftID FROM SoftDown_SoftInfo WHERE SoftID = " + id));
        }

        [Fact]
        public void QuestionsAddedInSurveyItemAreShownVotedAndCounted()
        {
            string n = Shop.Unique("q");
            Site admin = Shop.SignIn();
            admin.Get("Manage/Survey.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "Sur" + n }, { "ftbContent", "About" } });
            string sid = Regex.Match(admin.Url, "SurveyItem.aspx\\?Action=Add&SurveyID=(\\d+)").Groups[1].Value;
            Assert.NotEqual("", sid);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "" }, { "txtOptions", "x" } });
            Assert.Contains("请填写题目", admin.Html);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "One" + n }, { "rblChoiceType", "0" }, { "txtOptions", "Red\nBlue" } });
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "Two" + n }, { "rblChoiceType", "1" }, { "txtOptions", "Tea\nJuice" } });
            admin.Get("Manage/Survey.aspx?Action=ChangeStatus&ID=" + sid + "&Status=0");

            Site member = Shop.Register(Shop.Unique("m"));
            member.Get("Survey_Show.aspx?SID=" + sid);
            Assert.Contains("One" + n, member.Html);
            Match blue = Regex.Match(member.Html, "type='radio' name='(item_\\d+)' value='(\\d+)' /> Blue");
            Match tea = Regex.Match(member.Html, "type='checkbox' name='(item_\\d+)' value='(\\d+)' /> Tea");
            Assert.True(blue.Success && tea.Success, member.Html);
            member.Post("SurveyStat.aspx", new Dictionary<string, string> {
                { "surveyID", sid }, { "items", Regex.Match(member.Html, "name=\"items\" value=\"([^\"]*)\"").Groups[1].Value },
                { blue.Groups[1].Value, blue.Groups[2].Value }, { tea.Groups[1].Value, tea.Groups[2].Value } });
            Assert.Contains("提交成功", member.Html);

            admin.Get("Manage/SurveyStat.aspx?SID=" + sid);
            Assert.Contains("Title=One" + n + " | SurveyID=" + sid + " | IsMultiChoice=False | TotalVot=1", admin.Html);
            Assert.Contains("Title=Two" + n + " | SurveyID=" + sid + " | IsMultiChoice=True | TotalVot=1", admin.Html);
        }

        [Fact]
        public void OutOfStockProductLeadsFromTheCartToStockRegAndTheRegistrationShowsOnMyStockReg()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin, stock: 0);
            admin.Get("Manage/SystemConfig.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "StorageAlert", "rb3" } });
            try
            {
                string name = Shop.Unique("sr");
                Site member = Shop.Register(name);
                member.Get("Cart.aspx?pid=" + p.Id + "&GID=" + Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id));
                Match reg = Regex.Match(member.Html, "/StockReg.aspx\\?PID=" + p.Id);
                Assert.True(reg.Success, member.Html);
                member.Get(reg.Value);
                Assert.Contains(p.Name, member.Html);
                member.Submit("btnSave", new Dictionary<string, string> { { "txtEmail", "" } });
                Assert.Contains("请填写Email", member.Html);
                member.Submit("btnSave", new Dictionary<string, string> { { "txtEmail", name + "@stock.example.com" } });
                Assert.EndsWith("/MyStockReg.aspx", member.Url);
                Assert.Contains(p.Name, member.Html);
                Assert.Contains(name + "@stock.example.com", member.Html);
            }
            finally
            {
                admin.Get("Manage/SystemConfig.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "StorageAlert", "rb1" } });
            }
        }

        [Fact]
        public void NegativeAmountLowersTheAdvancePaymentButZeroAndMoreThanTheBalanceAreRefused()
        {
            string name = Shop.Unique("ap");
            Site member = Shop.Register(name);
            Site admin = Shop.SignIn();
            var answers = new List<string>();
            foreach (string cost in new[] { "123.45", "-23.45", "0", "-100.01" })
            {
                admin.Get("Manage/AdvancePaymentAdd.aspx");
                admin.Submit("btnAdd", new Dictionary<string, string> { { "txtName", name }, { "txtCost", cost }, { "txtRemark", "ap " + cost } });
                answers.Add(admin.Html);
            }
            Assert.Contains("添加成功", answers[1]);
            Assert.Contains("金额不能为0", answers[2]);
            Assert.Contains("预存款余额不足", answers[3]);

            member.Get("MyAdvancePayment.aspx");
            Assert.Contains("ap -23.45", member.Html);
            member.Get("MemberCenter.aspx");
            Assert.Contains("advance payment 100.00", member.Html);
        }
    }
}
