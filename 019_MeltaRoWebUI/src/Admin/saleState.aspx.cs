/*
 * Admin sales statistics page: it shows today's order count and sales total and, once a mode is
 * picked in rblMode, draws one of three charts into Chart1. Page_Load resets a 30-day window in
 * StartTime and EndTime on every request, then dispatches on the selected index. The two daily
 * charts walk that window one day at a time and read counts or totals from OrderDB by day offset,
 * while the hourly chart reads 24 hourly totals. Each chart fills its named series and a second
 * "Spline" trend series with the same points. SetAxisInterval gives labels, ticks and grid lines
 * matching spacing.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dundas.Charting.WebControl;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// saleState 的摘要说明。
    /// </summary>
    public class SaleState : System.Web.UI.Page
    {
        protected Label lblOrderCount;
        protected Label lblSellTotal;
        protected RadioButtonList rblMode;
        protected Dundas.Charting.WebControl.Chart Chart1;

        /// <summary>
        /// Set again on every request in Page_Load to a 30-day window ending now. The daily chart
        /// methods advance StartTime in place, so one request can walk the window only once.
        /// </summary>
        private DateTime StartTime;
        private DateTime EndTime;

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.StartTime = DateTime.Now.AddDays(-30);
            this.EndTime = DateTime.Now;

            // Today's totals are filled only on the first request; on postbacks the labels keep
            // their text through view state.
            if (!IsPostBack)
            {
                SetTodayStat();//设置今日统计
            }

            Chart1.Legend.Enabled = false;

            // SelectedIndex is -1 until a mode is picked, so the first view shows only the totals
            // and no series is filled. Index 0 charts daily orders, 1 daily sales and 2 hourly
            // sales.
            switch (rblMode.SelectedIndex)
            {
                case -1:
                    return;
                case 0:
                    InitOrderAnalysis();
                    break;
                case 1:
                    InitSellAnalysis();
                    break;
                case 2:
                    InitTimeAnalysis();
                    break;
            }
        }

        private void SetTodayStat()
        {
            OrderDB orderDB = new OrderDB();

            // The argument is the same day offset the daily loops pass, where 0 pairs with the
            // current date. {0:c} formats the total as currency in the server's current culture.
            lblOrderCount.Text = "<b>" + orderDB.GetOrderCount(0) + "</b>";
            lblSellTotal.Text = "<b>" + string.Format("{0:c}",orderDB.GetSellTotal(0)) + "</b>";
        }

        /// <summary>
        /// Fills one point per hour of the day, 0 to 23, each with the total GetTimeSellTotal
        /// returns for that hour. The x values are text labels "0:00" to "23:00", not dates.
        /// </summary>
        private void InitTimeAnalysis()
        {
            decimal sellTotal;
            OrderDB orderDB = new OrderDB();

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "HH";
            Chart1.Series["OrderAnalysis"].Color = System.Drawing.Color.DarkCyan;
            SetAxisInterval2(Chart1.ChartAreas["Default"].AxisX2, 1, DateTimeIntervalType.Hours);

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 24;
            Chart1.Series["TimeAnalysis"].ShowLabelAsValue = true;

            //设置趋势线
            Series spline;
            spline = new Series("Spline");
            spline.ChartType = "Spline";
            spline.BorderWidth = 2;			// To make it thicker, we need to increase the border width
            spline.ShadowOffset = 2;

            // Alpha 150 makes the trend line partly transparent, so the series under it stays
            // visible.
            spline.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);

            for (int i = 0; i < 24; i++)
            {
                sellTotal = orderDB.GetTimeSellTotal(i);

                Chart1.Series["TimeAnalysis"].Points.AddXY(i + ":00", sellTotal);
                spline.Points.AddXY(i + ":00", sellTotal);	// Add the same set of points to the Spline series
            }

            Chart1.Series.Add(spline);	//Add the Spline into the chart
        }

        /// <summary>
        /// Plots one point per day of the window with the count GetOrderCount returns for that
        /// day's offset.
        /// </summary>
        private void InitOrderAnalysis()
        {
            int orderCount;
            OrderDB orderDB = new OrderDB();

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "M";
            Chart1.Series["OrderAnalysis"].Color = System.Drawing.Color.DarkCyan;
            SetAxisInterval(Chart1.ChartAreas["Default"].AxisX, 1, DateTimeIntervalType.Days);

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["OrderAnalysis"].ShowLabelAsValue = true;

            //设置趋势线
            Series spline;
            spline = new Series("Spline");
            spline.ChartType = "Spline";
            spline.BorderWidth = 3;			// To make it thicker, we need to increase the border width
            spline.ShadowOffset = 2;

            spline.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);

            // days counts down as StartTime moves toward EndTime. The first pass plots the date 30
            // days ago with GetOrderCount(30), the next the following date with GetOrderCount(29),
            // and the last pass uses offset 0.
            while ((EndTime - StartTime).Days >= 0)
            {
                int days =(EndTime - StartTime).Days;
                DateTime currentDay = StartTime;
                orderCount = orderDB.GetOrderCount(days);

                Chart1.Series["OrderAnalysis"].Points.AddXY(currentDay, orderCount);
                spline.Points.AddXY(currentDay, orderCount);	// Add the same set of points to the Spline series

                // Advancing the shared field, not a local copy, is what ends the loop. It also
                // leaves StartTime past EndTime for the rest of the request.
                StartTime = StartTime.AddDays(1);
            }

            Chart1.Series.Add(spline);	//Add the Spline into the chart
        }

        /// <summary>
        /// Same daily walk as InitOrderAnalysis, but with GetSellTotal(days) as the value and
        /// SellAnalysis as the target series.
        /// </summary>
        private void InitSellAnalysis()
        {
            decimal sellTotal;
            OrderDB orderDB = new OrderDB();

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "M";
            Chart1.Series["SellAnalysis"].Color = System.Drawing.Color.DarkCyan;

            SetAxisInterval(Chart1.ChartAreas["Default"].AxisX, 1, DateTimeIntervalType.Days);

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["SellAnalysis"].ShowLabelAsValue = true;

            //设置趋势线
            Series spline;
            spline = new Series("Spline");
            spline.ChartType = "Spline";
            spline.BorderWidth = 3;			// To make it thicker, we need to increase the border width
            spline.ShadowOffset = 2;

            spline.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);

            while ((EndTime - StartTime).Days >= 0)
            {
                int days = (EndTime - StartTime).Days;
                DateTime currentDay = StartTime;
                sellTotal = orderDB.GetSellTotal(days);

                Chart1.Series["SellAnalysis"].Points.AddXY(currentDay, sellTotal);
                spline.Points.AddXY(currentDay, sellTotal);	//添加趋势线

                StartTime = StartTime.AddDays(1);//为了循环结束而加一天
            }

            Chart1.Series.Add(spline);	//Add the Spline into the chart
        }

        /// <summary>
        /// 设置X轴坐标标注的时间间隔模式
        /// </summary>
        public void SetAxisInterval(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            // Uses a zero offset, so with 1 and Days the axis gets one label, one tick and one
            // grid line per date.
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Auto);
        }

        public void SetAxisInterval2(Axis axis, double interval, DateTimeIntervalType intervalType)
        {
            // Differs from SetAxisInterval only in giving the zero offset the Hours type; the
            // hourly chart uses it.
            SetAxisInterval(axis, interval, intervalType, 0, DateTimeIntervalType.Hours);
        }

        /// <summary>
        /// Copies one interval setting onto labels, major tick marks and major grid lines alike, so
        /// the three stay aligned. For example, interval 1 with Days puts a label, a tick and a
        /// grid line at each date.
        /// </summary>
        public void SetAxisInterval(Axis axis, double interval, DateTimeIntervalType intervalType, double intervalOffset, DateTimeIntervalType intervalOffsetType)
        {
            //标注文本设置
            axis.LabelStyle.Interval = interval;
            axis.LabelStyle.IntervalType = intervalType;
            axis.LabelStyle.IntervalOffset = intervalOffset;
            axis.LabelStyle.IntervalOffsetType = intervalOffsetType;

            //刻度线
            axis.MajorTickMark.Interval = interval;
            axis.MajorTickMark.IntervalType = intervalType;
            axis.MajorTickMark.IntervalOffset = intervalOffset;
            axis.MajorTickMark.IntervalOffsetType = intervalOffsetType;

            //网格线
            axis.MajorGrid.Interval = interval;
            axis.MajorGrid.IntervalType = intervalType;
            axis.MajorGrid.IntervalOffset = intervalOffset;
            axis.MajorGrid.IntervalOffsetType = intervalOffsetType;

         }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
