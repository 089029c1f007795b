/*
 * Draws a daily sales chart for one product that belongs to the logged-in supplier. Page_Load
 * first rejects visitors with no supplier session and products that IsOwnProduct refuses. On the
 * first request it fills the date boxes from the query string and binds the product details. The
 * search button parses both dates, rebuilds the chart series and calls BindSells, which plots one
 * sales count per day as a series plus a spline overlay. The SetAxisInterval methods give the axis
 * labels, tick marks and grid lines one shared spacing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using Dundas.Charting.WebControl;

namespace MeltaRo.Supplier
{
    /// <summary>
    /// productStatisticsDetail 的摘要说明。
    /// </summary>
    public partial class ProductStatisticsDetail : SupplierBase
    {
        private int pid;//用于保存页面上接收过来的pid
        private DateTime start;//开始时间
        private DateTime end;//结束时间
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rptProductInfo;
        protected System.Web.UI.WebControls.TextBox txtStartTime;
        protected System.Web.UI.WebControls.TextBox txtEndTime;
        protected Dundas.Charting.WebControl.Chart Chart1;
        protected System.Web.UI.UserControl Helper;
        protected System.Web.UI.UserControl Footer;

        #region Web 窗体设计器生成的代码
        #endregion
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                // Response.End stops the request here, so the product lookup below never runs
                // without a supplier.
                Response.End();
            }
            // -1 is the fallback passed in when pid is missing; whether it is accepted is left to
            // IsOwnProduct.
            pid = Utils.ReqIntParams("pid", -1);
            if (!IsOwnProduct(pid))
            {
                Response.Write(Utils.ShowMsg("商品不存在"));
                Response.Write(Utils.Redirect("ProductStatistics.aspx"));
                Response.End();
            }
            // This sits outside the IsPostBack check, so the legend is switched off on every
            // request, postbacks included.
            Chart1.Legend.Enabled = false;
            if (!IsPostBack)
            {
                // These run only on the first load, so dates typed before a postback are not
                // overwritten by query-string values.
                InitSearch();
                bindProductInfo(pid);
            }
        }
        /// <summary>
        /// 初始化搜索页面
        /// </summary>
        protected void InitSearch()
        {
            string starttime = Utils.ReqStrParams("starttime", "");
            if (starttime != "")
            {
                try
                {
                    // The conversion serves only as a check: a parsable value is copied into the
                    // box as typed, and a bad one lands in the empty catch and leaves the box
                    // blank.
                    DateTime start = Convert.ToDateTime(starttime);
                    txtStartTime.Text = starttime;
                }
                catch
                {

                }
            }
            string endtime = Utils.ReqStrParams("endtime", "");
            if (endtime != "")
            {
                try
                {
                    DateTime end = Convert.ToDateTime(endtime);
                    txtEndTime.Text = endtime;
                }
                catch
                {

                }
            }
        }
        protected void bindProductInfo(int productID)
        {

            // The repeater binds to the default view of the DataTable returned for the field pid.
            DataTable row = PdtDB.GetProductInfo(pid);
            rptProductInfo.DataSource = row.DefaultView;
            rptProductInfo.DataBind();
        }
        /// <summary>

        /// z作为产品搜索的事件处理方法
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        protected void btnSearch_Click(Object obj, EventArgs args)
        {
            DateTime start;
            DateTime end;
            // Both boxes must parse, but their order is not checked; an end before the start makes
            // dayCount negative, so BindSells plots no points.
            if (!DateTime.TryParse(txtStartTime.Text.Trim(), out start) || !DateTime.TryParse(txtEndTime.Text.Trim(), out end))
            {
                Response.Write(Utils.ShowMsg("请输入正确的日期"));
                return;
            }
            Chart1.Series.Clear();//避免报重复插⑷腩}
            Series srsSellAnalysis = new Series("SellAnalysis");
            // BindSells looks up the series by the name "SellAnalysis", so it must be added before
            // that call.
            Chart1.Series.Add(srsSellAnalysis);
            BindSells(start, end);
        }
        #region binddata

        /// <summary>
        /// 统计销售量

        /// </summary>
        private void BindSells(DateTime startTime, DateTime endTime)
        {
            Chart1.Series["SellAnalysis"].Color = System.Drawing.Color.DarkCyan;

            // Labels, ticks and grid lines on the X axis are spaced one day apart.
            SetAxisInterval5(Chart1.ChartAreas["Default"].AxisX, 1, DateTimeIntervalType.Days);
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["SellAnalysis"].ShowLabelAsValue = true;
            int count;

            //生成样条线
            Series srSpline = new Series("Spline3");
            srSpline.ChartType = "Spline";
            srSpline.BorderWidth = 3;
            srSpline.ShadowOffset = 2;
            srSpline.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "D";//如果轴上时间后加上时分秒，则可以返回最确切的时间

            TimeSpan timeSpan = endTime - startTime;
            // The range is inclusive, so the loop runs dayCount + 1 times. For example, with a
            // start of 1 March and an end of 4 March, dayCount is 3 and four points are plotted.
            int dayCount = timeSpan.Days;
            // autoDays is the number of whole days from the start date to now. It falls by one for
            // each day plotted, so it keeps pace with startTime. For example, a start three days
            // back gives the values 3, 2, 1, 0.
            int autoDays = (DateTime.Now - startTime).Days;
            while (dayCount >= 0)
            {
                count = OrderDB.GetDaySellCount(pid, autoDays);
                // Each day's count is added at the same X value to both the series and the spline,
                // so the two lines share their points.
                Chart1.Series["SellAnalysis"].Points.AddXY(startTime, new object[] { count });
                srSpline.Points.AddXY(startTime, new object[] { count });
                // startTime is a by-value parameter, so moving it forward here does not change the
                // caller's date.
                startTime = startTime.AddDays(1);
                dayCount--;
                autoDays--;
            }
            // The spline is added to the chart only after all of its points are filled in.
            Chart1.Series.Add(srSpline);
        }
        #endregion
        /// <summary>
        /// 创建时间轴的显示间隔（天）
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="interval"></param>
        /// <param name="intervalType"></param>
        public void SetAxisInterval(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            // Each short overload passes an offset of 0 and fixes only the unit of the offset:
            // Auto here, then Hours, Years, Months and Days in the versions numbered 2 to 5.
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Auto);
        }
        public void SetAxisInterval2(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Hours);
        }
        public void SetAxisInterval3(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Years);
        }
        public void SetAxisInterval4(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Months);
        }
        public void SetAxisInterval5(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Days);
        }
        /// <summary>
        /// 设置时间的间隔
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="interval"></param>
        /// <param name="intervalType"></param>
        /// <param name="intervalOffset"></param>
        /// <param name="intervalOffsetType"></param>
        public void SetAxisInterval(Axis axis, double interval, DateTimeIntervalType intervalType, double intervalOffset, DateTimeIntervalType intervalOffsetType)
        {
            // The same four values go to the labels, the major tick marks and the major grid, so
            // that all three line up on the axis.
            axis.LabelStyle.Interval = interval; //间隔
            axis.LabelStyle.IntervalType = intervalType; //间隔单位，天、周、月、年
            axis.LabelStyle.IntervalOffset = intervalOffset;        //相对的时间偏移间隔数
            axis.LabelStyle.IntervalOffsetType = intervalOffsetType;  //偏移的计算单位，天、周、月、年

            axis.MajorTickMark.Interval = interval;
            axis.MajorTickMark.IntervalType = intervalType;
            axis.MajorTickMark.IntervalOffset = intervalOffset;
            axis.MajorTickMark.IntervalOffsetType = intervalOffsetType;

            axis.MajorGrid.Interval = interval;
            axis.MajorGrid.IntervalType = intervalType;
            axis.MajorGrid.IntervalOffset = intervalOffset;
            axis.MajorGrid.IntervalOffsetType = intervalOffsetType;
        }

        protected void go_Click(object sender, System.EventArgs e)
        {

        }
    }
}
