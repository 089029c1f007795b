// UI 界面: xp.wwwroot/supplier/store_product_add2.aspx
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Encrypt;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Supplier
{
    /// <summary>
    /// Adds or edits a supplier's product. Page_Load decides the mode: with a pid it loads the
    /// product and fills the form, and with only a catid it starts empty. Either way it builds the
    /// brand, property, parameter and subcategory controls for the category. btnSave_Click reads
    /// the posted form into a ProductDetail, calls PdtDB.AddPdt or PdtDB.UpdatePdt, then saves any
    /// newly uploaded images and redirects.
    /// </summary>
    public class store_product_add2 : SupplierBase
    {
        protected System.Web.UI.WebControls.DropDownList ddlStatus;

        protected System.Web.UI.WebControls.TextBox tbName;
        protected System.Web.UI.WebControls.TextBox tbSubName;
        protected System.Web.UI.WebControls.TextBox tbStoreNo;
        protected System.Web.UI.WebControls.DropDownList ddlBrand;
        protected System.Web.UI.WebControls.TextBox tbWeight;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Holds the category's property definitions as JSON. If the category row has an empty
        /// value, this becomes "{\"props\":[]}". It stays "" when the category returns no row at
        /// all.
        /// </summary>
        public string strProps = "";
        public string strParas = "";

        // product object define:
        public ProductDetail product = new ProductDetail();

        protected System.Web.UI.WebControls.Label lbProps;
        protected System.Web.UI.WebControls.Label lbParas;

        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected FreeTextBoxControls.FreeTextBox ftbPackingList;
        protected FreeTextBoxControls.FreeTextBox ftbAfterService;
        protected System.Web.UI.WebControls.TextBox tbMarketPrice;
        protected System.Web.UI.WebControls.TextBox tbMemberPrice;
        protected System.Web.UI.WebControls.TextBox tbStorage;
        protected System.Web.UI.WebControls.DropDownList ddlSubCategory;
        protected System.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// Set only in edit mode, from the second table of PdtDB.GetPdtInfo.
        /// </summary>
        public DataTable dtPdtImg;
        protected System.Web.UI.UserControl Header1;
        protected System.Web.UI.UserControl SupplierMenu1;

        /// <summary>
        /// These are the third and fourth tables returned by CategoryDB.GetCatRelateInfo. This
        /// class never reads them after assigning them.
        /// </summary>
        public DataTable dtProp1;
        public DataTable dtProp2;
        public int pid;
        public int sid;
        public string cno;
        public string catpath;

        /// <summary>
        /// The category comes from "catid" with a default of "0", and the product id comes from
        /// "pid" with a default of 0. Both are read on every request, including postbacks.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            cno = MeltaRo.Common.Utils.ReqStrParams("catid", "0");
            pid = MeltaRo.Common.Utils.ReqIntParams("pid", 0);

            // -1 marks a request with no logged-in supplier.
            sid = CurrentSupplier == null ? -1 : CurrentSupplier.SupplierID;
            if (!IsPostBack)
            {
                if (sid == -1)
                {
                    Response.Write(Utils.ShowMsg("请先登录"));
                    Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                    // Response.End stops the page here, so an anonymous user never reaches the
                    // category checks below.
                    Response.End();
                }

                // At least one of pid (edit an existing product) or catid (add to a category) is
                // required. With neither, the user is sent back to the category-choice page.
                if (pid == 0  &&  cno == "0")
                {
                    Response.Write(Utils.ShowMsg("请选择分类"));
                    Response.Write(Utils.Redirect("store_product_add1.aspx"));
                    Response.End();
                }
                else
                {
                    if (pid != 0)
                    {
                        // catpath is filled by reference. Table 0 holds the product row and table
                        // 1 holds its images.
                        DataSet ds= PdtDB.GetPdtInfo(pid,ref catpath);
                        DataTable dt = ds.Tables[0];
                        dtPdtImg = ds.Tables[1];
                        product = PdtDB.GetPdtDetail(dt);
                        // In edit mode the stored product's category replaces any catid from the
                        // query string.
                        cno = product.CategoryNo.ToString();
                        SetForm();
                    } 

                    // This has to run after product is loaded so the product's brand can be
                    // preselected. BindSubCategory relies on product for the same reason.
                    SetCatRelateInfo(cno);

                    // 绑定栏目
                    BindSubCategory();
                }

            }

        }

        private void SetForm()
        {
            tbName.Text = product.ProductName;
            tbSubName.Text = product.ShortDesc;
            tbStoreNo.Text = product.ProductNo;
            tbWeight.Text = product.Weight.ToString();

            tbMarketPrice.Text = product.MarketPrice.ToString();
            tbMemberPrice.Text = product.MemberPrice.ToString();
            ddlStatus.SelectedValue = product.IsForSale.ToString();
            tbStorage.Text = product.Storage.ToString();

            ftbContent.Text = product.Description;
            ftbAfterService.Text = product.AfterService;
            ftbPackingList.Text = product.PackingList;
        }

        /// <summary>
        /// Reads tables by position. Table 0 holds brands as (id, name), table 1 holds one row of
        /// (props JSON, paras JSON), and tables 2 and 3 go to dtProp1 and dtProp2.
        /// </summary>
        private void SetCatRelateInfo(string cno)
        {
            DataSet ds = CategoryDB.GetCatRelateInfo(cno);
            DataTable dtBrands = ds.Tables[0];
            DataTable dtProps = ds.Tables[1];
            dtProp1 = ds.Tables[2];
            dtProp2 = ds.Tables[3];

            for (int i = 0; i < dtBrands.Rows.Count; i++)
            {
                ListItem li = new ListItem();
                li.Text = dtBrands.Rows[i][1].ToString();
                li.Value = dtBrands.Rows[i][0].ToString();

                
                string brandid = dtBrands.Rows[i][0].ToString();

                // The ids are compared as strings. A product with no matching brand therefore
                // leaves nothing selected.
                if (brandid == product.BrandID.ToString())
                {
                    li.Selected = true;
                }
                ddlBrand.Items.Add(li);
            }

            // When the category has no props row, lbProps and lbParas keep whatever text they
            // already had.
            if (dtProps.Rows.Count > 0)
            {
                strProps = dtProps.Rows[0][0].ToString();
                if (strProps == "") 
                {
                    strProps = "{\"props\":[]}";
                }

                strParas = dtProps.Rows[0][1].ToString();
                if(strParas=="")
                {
                    strParas = "{\"paras\":[]}";
                }
                
                StringBuilder sb = new StringBuilder();
                PropsDetail propsDetail = MeltaRoJson.Deserialize<PropsDetail>(strProps);
                foreach (var item in propsDetail.Props)
                {
                    // Every property becomes a select named "prop" whose first option has value
                    // "0" for "not chosen". The browser posts all these selects as one
                    // comma-joined value in property order, and btnSave_Click reads that value
                    // back.
                    sb.Append("<div class=\"prop_select\">" + item.Name + ":<select name=\"prop\"><option value=\"0\">请选择" + item.Name + "</option>");

                    foreach (var val in item.Options)
                    {
                        sb.Append("<option value=\"" + val.Index + "\">" + val.Value + "</option>");

                    }
                    sb.Append("</select></div>");
                }
                lbProps.Text = sb.ToString();

                // The builder is cleared so the same instance can be reused for the parameter
                // markup.
                sb.Length = 0;
                ParasDetail paraDetail = MeltaRoJson.Deserialize<ParasDetail>(strParas);
                foreach (var item in paraDetail.Paras)
                {
                    sb.Append("<div class=\"para_group xp-clear\"><input type=\"hidden\" name=\"group\" value=\"" + item.Group + "\"/><label>" + item.Group + "</label>");
                    foreach (var val in item.Options)
                    {
                        // Each parameter posts its name as a hidden "paraname" and the user's
                        // input as a "paravalue", grouped under the hidden "group" field above.
                        sb.Append("<dl><dt>" + val.Name + ":</dt><dd><input type=\"hidden\" name=\"paraname\" value=\"" + val.Name + "\"/><input type=\"text\" name=\"paravalue\" /></dd></dl>");
                    }
                    sb.Append("</div>");
                }
                lbParas.Text = sb.ToString();
            }
        }

        /// <summary>
        /// Indents each subcategory with one full-width space per level below the top. For example,
        /// depth 3 gets two spaces before "├". The entry whose Cid equals product.SubCategoryID is
        /// selected. It reads CurrentSupplier directly, and is only reached after Page_Load has
        /// confirmed a supplier is logged in.
        /// </summary>
        private void BindSubCategory()
        {
            SubCategoryDetail[] scds = SubCategoryDB.GetAllSubCategorysBySid(CurrentSupplier.SupplierID);

            int count = scds.Length;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    string strSpc = "";
                    for (int j = 1; j < scds[i].Depth; j++)
                        strSpc += "　";
                    ListItem li = new ListItem(strSpc + "├" + scds[i].CName, scds[i].Cid);
                    if (scds[i].Cid == product.SubCategoryID)
                    {
                        li.Selected = true;
                    }
                    ddlSubCategory.Items.Add(li);
                }
            }
        }
        
        /// <summary>
        /// Builds a ProductDetail from the form and query, stores it, then saves any new image
        /// files. The image bookkeeping in the loop below has to stay aligned with the file order,
        /// because that order is used again when the files are written.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {

            // Product fields:
            string name = tbName.Text.Trim();
            string subName = tbSubName.Text.Trim();
            string no = tbStoreNo.Text.Trim();
            // The brand is read by the request key "ddlBrand" with a default of 0, not from the
            // control.
            int brand = Utils.ReqIntParams("ddlBrand", 0); 
            decimal weight = decimal.Parse(tbWeight.Text.Trim());
            string props = "";
            // Holds the posted property values by position. The first ten later become P1 to P10.
            int[] propss = new int[30];
            string strProps = "\"props\":[";
            string strVal = base.Request.Form["prop"] == null ? "" : base.Request.Form["prop"];
            if(strVal!="")
            {
                string[] propValues = strVal.Split(',');
                for (int i = 0; i < propValues.Length; i++)
                {
                    propss[i] = int.Parse(propValues[i]);

                    if(propss[i]!=0)
                    {
                        // The id is the 1-based position of the select, and zero entries are
                        // skipped. For example, prop="3,0,5" gives
                        // [{"id":"1","value":"3"},{"id":"3","value":"5"}].
                        strProps = strProps + "{\"id\":\"" + (i + 1) + "\",\"value\":\"" + propValues[i] + "\"},";
                    }
                }
                strProps = strProps.TrimEnd(",".ToCharArray());
            }
            strProps = strProps + "]";

            // The posted "paras" field is inserted verbatim after the props member. The combined
            // string is only valid JSON if that field is itself JSON member text.
            props ="{"+strProps + "," + base.Request.Form["paras"] + "}";
           
            string stateProps = "";
            
            decimal marketPrice = decimal.Parse(tbMarketPrice.Text.Trim());
            decimal memberPrice = decimal.Parse(tbMemberPrice.Text.Trim());
            int status = int.Parse(ddlStatus.SelectedValue);
            int storage = int.Parse(tbStorage.Text.Trim());
            string subCategory = ddlSubCategory.SelectedValue;
            string content = ftbContent.Text.Trim();
            string afterService = ftbAfterService.Text.Trim();
            string packingList = ftbPackingList.Text.Trim();


            ProductDetail product = new ProductDetail();
            product.ProductName = name;
            product.ShortDesc = subName;
            product.ProductNo = no;
            product.BrandID = brand;
            product.Weight = weight;
            product.Properties = props;
            product.Description = stateProps;
            product.MarketPrice = marketPrice;
            product.MemberPrice = memberPrice;
            product.IsForSale = status;
            product.Storage = storage;

            // The fallback here is "1", while Page_Load falls back to "0".
            product.CategoryNo = MeltaRo.Common.Utils.ReqStrParams("catid", "1");
            product.SubCategoryID = subCategory;
            product.SupplierID = CurrentSupplier.SupplierID;
            // This replaces the empty stateProps assigned earlier, so Description ends up as the
            // editor content.
            product.Description = content;
            product.AfterService = afterService;
            product.PackingList = packingList;

            // Stored as the server's local time, formatted as a string by the current culture.
            product.UpdateTime = DateTime.Now.ToString();

            //unit 单位 查询时使用 2009.09.05 添加
            product.Unit = MeltaRo.Common.Utils.ReqStrParams("unit", ""); ;
            //商品默认参与折扣
            product.IsDiscount = MeltaRo.Common.Utils.ReqIntParams("isDiscount", 1);
            //商品默认参与评论
            product.CanReview = MeltaRo.Common.Utils.ReqIntParams("canReview", 1);

            product.AarnNum = MeltaRo.Common.Utils.ReqIntParams("aranNum", -1);
            product.Keyword = MeltaRo.Common.Utils.ReqStrParams("keyword", "");
            product.Title = MeltaRo.Common.Utils.ReqStrParams("title", "");
            product.MetaKeywords = MeltaRo.Common.Utils.ReqStrParams("metaKeyword", "");
            product.MetaDescription = MeltaRo.Common.Utils.ReqStrParams("metaDescription", "");
            




            // Only the first ten property positions are copied. Unposted positions remain 0.
            product.P1 = propss[0];
            product.P2 = propss[1];
            product.P3 = propss[2];
            product.P4 = propss[3];
            product.P5 = propss[4];
            product.P6 = propss[5];
            product.P7 = propss[6];
            product.P8 = propss[7];
            product.P9 = propss[8];
            product.P10 = propss[9];


            // All posted files, in form order. Each index is one image slot.
            HttpFileCollection postFiles = System.Web.HttpContext.Current.Request.Files;

            string picUrl = base.Request.Form["picUrl"];

            //图片位置
            string imgPos = base.Request.Form["imgPos"];
            //是否删除
            string isDel = base.Request.Form["isDel"];

            // These three lists and the file collection are parallel and indexed by slot. The loop
            // indexes them with i, so each needs at least as many entries as there are files.
            string[] position = imgPos.Split(',');
            string[] deleteFlag = isDel.Split(',');
            string[] urls = picUrl.Split(',');
            // A new GUID per save is the base for every generated image name.
            string photos = Guid.NewGuid().ToString();
            string pic1 = "";
            string pic2 = "";
            string pic3 = "";
            string pic4 = "";
            string pic5 = "";
            string pic6 = "";

            string picsReal = "";
            string picsRealPos = "";
            string picsRealOld = "";
            string picsRealPosOld = "";

            for (int i = 0; i < postFiles.Count; i++)
            {
                string plus = "|";
                int idx = i + 1;
                string p = idx.ToString();


                // The separator is dropped until the first name is added, so pic1 to pic6 become
                // '|' lists with no leading bar.
                if (pic1.Length == 0) plus = "";

                HttpPostedFile HPF = postFiles[i];
                if (postFiles[i].ContentLength > 0)
                {
                    string ext = Path.GetExtension(HPF.FileName).ToLower();
                    if (ext == ".gif" || ext == ".jpg" || ext == ".jpeg")
                    {
                        //上传图片
                        string realPath = photos + i.ToString();

                        string tempName = "";
                        // Each accepted upload gets six names, one per size suffix, all built from
                        // the GUID plus the slot index. The six lists therefore stay the same
                        // length.
                        tempName = Utils.CreatePicName(realPath + "-s1") + ext;
                        pic1 += plus + tempName;

                        tempName = Utils.CreatePicName(realPath + "-s2") + ext;
                        pic2 += plus + tempName;

                        tempName = Utils.CreatePicName(realPath + "-s3") + ext;
                        pic3 += plus + tempName;

                        tempName = Utils.CreatePicName(realPath + "-s4") + ext;
                        pic4 += plus + tempName;

                        tempName = Utils.CreatePicName(realPath + "-s5") + ext;
                        pic5 += plus + tempName;

                        tempName = Utils.CreatePicName(realPath + "-s6") + ext;
                        pic6 += plus + tempName;

                        // Records the 1-based slot for each new image, in the same order as the
                        // names in pic1. The save loop uses this to find each name's file.
                        picsReal += plus + p;
                    }
                }

                // For an existing image URL in this slot: if its delete flag is "1", the URL goes
                // to picsRealOld. Otherwise, if the posted position differs from the slot, the URL
                // goes to picsRealPosOld and its slot number goes to picsRealPos. For example,
                // slot 2 with imgPos "3" records the URL and "2".
                if (urls[i] != "")
                {
                    if (deleteFlag[i] == "1")
                    {
                        picsRealOld += (picsRealOld.Length == 0 ? "" : "|") + (urls[i]);
                    }
                    else
                    {
                        if (p != position[i])
                        {
                            picsRealPosOld += (picsRealPosOld.Length == 0 ? "" : "|") + urls[i];
                            picsRealPos += (picsRealPos.Length == 0 ? "" : "|") + p;
                        }
                    }
                }
            }



            string productId = Utils.ReqStrParams("id", "");
            string price = Utils.ReqStrParams("price", "");
            string amount = Utils.ReqStrParams("stock", "");
            string code = Utils.ReqStrParams("code", "");
            string specs = Utils.ReqStrParams("props", "");
            string specsDesc = Utils.ReqStrParams("propsdesc", "");
            string specsName = Utils.ReqStrParams("propsname", "");

            string pStr = string.Empty;
            string pDesc = string.Empty;

            //过滤待添加的规格
            if (!specs.Equals(""))
            {
                string[] specArr = specs.Split(',');//分离颜色、尺寸
                List<string> pA = new List<string>();
                List<string> pB = new List<string>();

                foreach (string ps in specArr)
                {
                    string[] sp = ps.Split(';');//分离同一类型规格的父子项

                    if (pA.Contains(sp[0]) == false)//过滤父项
                        pA.Add(sp[0]);

                    if (sp.Length == 2 && pB.Contains(sp[1]) == false)
                        pB.Add(sp[1]);
                }

                if (pB.Count > 0)
                    pA.AddRange(pB);

                foreach (string p in pA)
                    pStr += p + ";";

                // Removes the trailing ';'. Any non-empty specs yields at least one entry, so this
                // always has a character to remove.
                pStr = pStr.Remove(pStr.Length - 1, 1);
            }

            // Applies the same parent-then-child deduplication to the spec descriptions.
            if (!specsDesc.Equals(""))
            {
                string[] pidDesc = specsDesc.Split(',');//分离规格描述
                List<string> pAD = new List<string>();
                List<string> pBD = new List<string>();

                foreach (string ps in pidDesc)
                {
                    string[] sp = ps.Split(';');//分离同一类型规格的父子项

                    if (pAD.Contains(sp[0]) == false)//过滤父项
                        pAD.Add(sp[0]);

                    if (sp.Length == 2 && pBD.Contains(sp[1]) == false)
                        pBD.Add(sp[1]);
                }

                if (pBD.Count > 0)
                    pAD.AddRange(pBD);

                foreach (string pd in pAD)
                    pDesc += pd + ";";

                pDesc = pDesc.Remove(pDesc.Length - 1, 1);
            }

            product.Spec = pStr;
            product.SpecDesc = pDesc;

            //是添加
            string productCol = "";
            string specCol = "";
            string parameterCol = "";
            string valueCol = "";
            bool isAdd = true;

            // "pid" is read again with a default of -1, and that value decides add versus update.
            // When adding, AddPdt then sets pid by reference.
            pid = Utils.ReqIntParams("pid", -1);
            if (pid == -1)
            {
                isAdd = true;
            }
            else
            {
                isAdd = false;
            }

            string pIdStr = string.Empty;
            int imgCount = 0;
            string err = "";

            if (isAdd == true)
            {
                // pIdStr, imgCount and err are all filled by reference. pIdStr becomes the image
                // folder name used below.
                PdtDB.AddPdt(product, pic1, pic2, pic3, pic4, pic5, pic6, price, amount, code, specs, specsDesc, specsName, specCol, productCol, valueCol, parameterCol, ref pIdStr, ref imgCount, ref err, ref pid);
            }
            else //是修改
            {
               
                PdtDB.UpdatePdt(pid, product, pic1, pic2, pic3, pic4, pic5, pic6, picsReal, picsRealOld, picsRealPosOld, picsRealPos, productId, price, amount, code, specs, specsDesc, specsName, specCol, productCol, valueCol, parameterCol, ref pIdStr, ref imgCount, ref err);
            }

            // A non-zero imgCount is treated as failure: the message in err is shown and no files
            // are written.
            if (imgCount != 0)
            {
                Response.Write(Utils.ShowMsg(err));
                return;
            }

            // The folder is relative to this page and is mapped to a physical path just below.
            pIdStr = "../Upload/ProductImg/" + pIdStr;

            //图片上传
            string tdir = Server.MapPath(pIdStr);
            if (!Directory.Exists(tdir))
            {
                Directory.CreateDirectory(tdir);
            }

            if (!pic1.Equals(""))
            {
                string[] pics = pic1.Split('|');
                string[] picsPos = picsReal.Split('|');

                for (int i = 0; i < pics.Length; i++)
                {
                    // picsReal maps each name back to its file slot. For example, uploads in slots
                    // 1 and 3 give picsReal "1|3", so the second name is saved from postFiles[2].
                    // The extension check repeats the one in the first loop.
                    int picPos=int.Parse(picsPos[i]) - 1;
                    HttpPostedFile HPF = postFiles[picPos];
                    if (postFiles[picPos].ContentLength > 0)
                    {
                        string ext = Path.GetExtension(HPF.FileName).ToLower();
                        if (ext == ".gif" || ext == ".jpg" || ext == ".jpeg")
                        {
                            HPF.SaveAs(tdir + pics[i]);
                        }
                    }
                }

                // Receives the folder and all six name lists. The upload itself was saved only
                // under the names in pic1.
                Thumbnail.BathSaveThumbnailImage(tdir, pic1, pic2, pic3, pic4, pic5, pic6);
            }

            if (isAdd == true)
            {
                Response.Write(Utils.ShowMsg("添加成功"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("修改成功"));
            }

            string relink = "";

            // Returns to the URL stored in the "url" cookie when there is one. Otherwise it
            // returns to ProductList.aspx.
            if (Request.Cookies["url"] != null)
            {
                relink = Server.UrlDecode(Request.Cookies["url"].Value);
            }

            if (relink != "")
            {
                Response.Write(Utils.Redirect(relink));
            }
            else
            {
                Response.Write(Utils.Redirect("ProductList.aspx"));
            }
            Response.End();
        }
    }
}
