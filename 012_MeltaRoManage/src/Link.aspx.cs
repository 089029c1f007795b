/*
 * Lists the link records whose type comes from the query string in a DataGrid, checking the link
 * permission on every request. Administrators can delete a row or save new sort numbers for all
 * rows through the shared linkDB instance. Each change is followed by Bind, which reloads the grid
 * from the database. GetVisibility and GetLogo return text for the row template: whether a move-up
 * or move-down control is shown, and the markup for a linked logo.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Link 的摘要说明。
	/// </summary>
	public class Link : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnUpdateSort;
		protected System.Web.UI.WebControls.DataGrid dgList;
        private readonly LinkDB linkDB = new LinkDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
            //检查用户权限
            CheckPower( CurrentAdmin.Powers.Link);

            // Bind runs only on the first request; on postbacks the grid is restored from view
            // state, so the row indexes used by the delete and sort handlers match the rows the
            // user saw.
            if (!IsPostBack)
			{
				Bind();
			}
		}


        #region 数据绑定
        void Bind()
        {
            SqlDataReader dr = linkDB.GetLinks(Request.QueryString["type"]);
            dgList.DataSource = dr;
            dgList.DataBind();
            // The reader has to stay open until DataBind has read every row from it.
            dr.Close();

            //鼠标经过样式
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                // Hover attributes go on the items that DataBind creates, so they have to be added
                // again after every binding.
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }
        #endregion 

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

		}
		#endregion

        #region 删除
        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys holds one key per shown row, in item order, so the clicked item's index
            // selects the id to delete.
            linkDB.DeleteLink(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));

            Bind();
        }
        #endregion 

        #region 更新排序
        protected void btnUpdateSort_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                try
                {
                    int id = int.Parse(dgList.DataKeys[i].ToString());
                    // Each row's sort box is read by the name txtSort_ plus the row index, so row
                    // 2 reads txtSort_2. A missing or non-numeric value lands in the catch, which
                    // shows a message and goes on with the next row.
                    int sort = int.Parse(Request.Form["txtSort_" + i]);
                    linkDB.UpdateCatSort(id, sort);

                }
                catch
                {
                    Utils.ShowMsg2(this, "排序填写有误");
                }
            }

            Bind();
        }
        #endregion 

        #region 获取显示状态
        /// <summary>
        ///  获取显示状态
        /// </summary>
        /// <param name="sort"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetVisibility(string sort, string type)
        {
            string v = "visible";
            if (type == "U")//上移
            {
                // The up control is hidden on the row whose sort equals GetSort's ascending value,
                // and the down control on the row matching the descending value. Each call does
                // its own GetSort lookup.
                if (int.Parse(sort) == linkDB.GetSort(Request.QueryString["type"], "asc"))
                {
                    v = "hidden";
                }
            }
            if (type == "D")//下移
            {
                if (int.Parse(sort) == linkDB.GetSort(Request.QueryString["type"], "desc"))
                {
                    v = "hidden";
                }
            }
            return v;
        }
        #endregion 

        #region 获取图片路径
        /// <summary>
        ///  获取图片路径
        /// </summary>
        /// <param name="url"></param>
        /// <param name="logo"></param>
        /// <returns></returns>
        public string GetLogo(string url, string logo)
        {
            string v = "";
            // An empty logo yields an empty string. Otherwise both values are HTML-encoded before
            // going into the attributes.
            if (logo != "")
            {
                v = "<a href=\"" + HttpUtility.HtmlEncode(url) + "\" target=_blank><img src=\"" + HttpUtility.HtmlEncode(logo) +"\" border='0'></a>";
            }
            return v;
        }
        #endregion 
	}
}
