/*
 * Admin start page. On the first request it fills three grids with the ten newest orders, the top
 * ten members, and the links fetched with "nopass". Its markup calls GetMemberName and GetCount
 * for names and unreplied-message summaries, and each helper queries the database on every call.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin {
public class Main : System.Web.UI.Page {

    protected System.Web.UI.WebControls.DataGrid dgOrderList;
    protected System.Web.UI.WebControls.DataGrid dgMember;
    protected System.Web.UI.WebControls.DataGrid dgLink;

    private void Page_Load(object sender, System.EventArgs e){
		// 在此处放置用户代码以初始化页面
		if (!Page.IsPostBack){
			this.BindOrder();
			this.BindMember();
			this.BindLink();
		}
	}
	
	private void BindOrder(){
		OrderDB orderDB = new OrderDB();
		// The reader is closed once DataBind has read it. Rows turn white under the pointer and go
		// back to #EDF6FF when it leaves.
		SqlDataReader reader = orderDB.GetNewOrders(10);
		this.dgOrderList.DataSource = reader;
		this.dgOrderList.DataBind();
		reader.Close();

		for(int i=0;i<dgOrderList.Items.Count;i++){
			dgOrderList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#ffffff'");
			dgOrderList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#EDF6FF'");
		}
	}

	private void BindMember(){
		MemberDB memberDB = new MemberDB();
		this.dgMember.DataSource = memberDB.GetTop10Members();
		this.dgMember.DataBind();
		for(int i=0;i<dgMember.Items.Count;i++){
			dgMember.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#ffffff'");
			dgMember.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#EDF6FF'");
		}
	}

	private void BindLink(){
		LinkDB linkDB = new LinkDB();
		SqlDataReader reader =linkDB.GetLinks("nopass");
		this.dgLink.DataSource = reader;
		this.dgLink.DataBind();
		reader.Close();

		for(int i=0;i<dgLink.Items.Count;i++){
			dgLink.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#ffffff'");
			dgLink.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#EDF6FF'");
		}
	}

	public string GetMemberName(string memberID){
		MemberDB memberDB = new MemberDB();
		// memberID arrives as a string from the grid markup and must parse as an int.
		return memberDB.GetMemberDetails(int.Parse(memberID)).Name;
	}

    /// <summary>
    /// 得到评论条数
    /// </summary>
    public string GetCount(int type)
    {
        ReviewDB reviewDB = new ReviewDB();
        string count = "";
        // Type 1 reports product reviews, 2 order messages and 3 guest messages, and any other
        // type returns an empty string. A nonzero count is queried twice, once for the test and
        // once for the text. For example, 3 unreplied product reviews give "(有3条未回复的评论)".
        if (type == 1)
        {
            if (reviewDB.GetProductReviewsNoReply() != 0)
            {
                count = "(有" + reviewDB.GetProductReviewsNoReply().ToString() + "条未回复的评论)";
            }
            else
            {
                count = "没有评论";
            }
        }

        if (type == 2)
        {
            OrderReviewDB orderReviewDB = new OrderReviewDB();
            if (orderReviewDB.GetOrderReviewsNoReply() != 0)
            {
                count = "(有" + orderReviewDB.GetOrderReviewsNoReply().ToString() + "条未回复的留言)";
            }
            else
            {
                count = "没有留言";
            }
        }

        if (type == 3)
        {
            if (reviewDB.GetGuestNoReply() != 0)
            {
                count = "(有" + reviewDB.GetGuestNoReply().ToString() + "条未回复的留言)";
            }
            else
            {
                count = "没有留言";
            }
        }
        return count;
    }

    protected override void OnInit(EventArgs e)
    {
        //
        // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
        //
        InitializeComponent();
        base.OnInit(e);
    }

    #region Web 窗体设计器生成的代码
    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion
}
}
