/*
 * Lists polls in a DataGrid for admins with the poll right and deletes one per grid delete
 * command. Bind reads the polls through a data reader, binds and closes it, then adds hover
 * colours to each row. It runs on the first load and again after every delete, so the grid
 * reflects the change.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	public class Poll : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgList;

		PollDB pollDB=new PollDB();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            base.CheckPower(CurrentAdmin.Powers.Poll);
            if (!IsPostBack)
            {
                this.Bind();
            }
        }

        private void Bind()
        {
            // DataBind reads the reader through, so the reader is closed only after binding.
            SqlDataReader reader = pollDB.GetPolls();
            dgList.DataSource = reader;
            dgList.DataBind();
            reader.Close();
            //DataGrid数据行鼠标效果
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                // Each row turns light blue under the mouse and back to white when it leaves.
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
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

        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys is indexed like the grid rows, so the clicked row's ItemIndex yields its
            // poll ID, which is parsed as an integer.
            pollDB.DeletePoll(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            this.Bind();
        }
	}
}
