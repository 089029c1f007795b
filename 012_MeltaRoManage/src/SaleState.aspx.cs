/*
 * Draws order-count and sales-total charts for an admin page and exports the same statistics to an
 * Excel file. Page_Load checks access through CheckPower and resets a thirty-day window in
 * _startTime and _endTime on every request, but fills today's figures and the year, month and day
 * dropdowns only on the first request. btnCreat_Click parses the chosen range and checks its
 * limits, then hands it to BindOrders or BindSells; these walk the range a year, month or day at a
 * time, query OrderDB with an offset counted back from now, and add one chart point per step,
 * while the hourly mode calls InitTimeAnalysis instead. btnExport_Click checks the same limits but
 * sends the range to a stored procedure and writes the first result table through CreateXls. The
 * year and month handlers and Init_ddlDay fill the day lists, using the _days field as shared
 * scratch space.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.BLL;
using MeltaRo.Entity;
using MeltaRo.Interface;
using MeltaRo.Encrypt;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Logger;


	///<summary>
	///SaleState
	///</summary>
	///
namespace MeltaRo.Manage
{
    /// <summary>
    /// Admin page built on AdminBase, which supplies CheckPower and CurrentAdmin as used in
    /// Page_Load.
    /// </summary>
    public class SaleState : AdminBase
    {
        /// <summary>
        /// Page_Load resets these on every request to a window from 30 days ago to now.
        /// InitOrderAnalysis and InitSellAnalysis move _startTime forward as they plot, so once
        /// either has run the window is used up for the rest of the request. The hourly export
        /// sends these two values as its range.
        /// </summary>
        private DateTime _startTime, _endTime;
        /// <summary>
        /// Scratch month length that each day-list builder writes and its own loop reads straight
        /// after. Each request gets a new page instance, so on a postback it starts at 0.
        /// </summary>
        int _days = 0;

        /// <summary>
        /// Copied from the admin's export power on every load. When it is false, btnExport_Click
        /// does nothing at all.
        /// </summary>
        protected bool CanExportSale = false;

        protected HtmlForm Form1;
        protected Label lblOrderCount;
        protected Label lblSellTotal;
        /// <summary>
        /// Statistic mode by index: 0 counts orders, 1 totals sales, and 2 plots sales per hour of
        /// day and hides pnlSearch.
        /// </summary>
        protected RadioButtonList rblMode;
        protected Panel pnlSearch;
        protected DropDownList ddlStartTimeYear;
        protected DropDownList ddlStartTimeMonth;
        protected DropDownList ddlStartTimeDay;
        protected DropDownList ddlEndTimeYear;
        protected DropDownList ddlEndTimeMonth;
        protected DropDownList ddlEndTimeDay;
        /// <summary>
        /// Granularity for the order and sales charts and exports: rb1 by year, rb2 by month, rb3
        /// by day. The binding methods have no branch for rb4, so they plot nothing when it is
        /// checked.
        /// </summary>
        protected RadioButton rb1;
        protected RadioButton rb2;
        protected RadioButton rb3;
        protected RadioButton rb4;
        protected Button btnCreat;
        protected Button btnExport;
        /// <summary>
        /// The code looks up the "Default" chart area and the series OrderAnalysis, SellAnalysis
        /// and TimeAnalysis by name, so those names must match the chart's setup.
        /// </summary>
        protected Dundas.Charting.WebControl.Chart Chart1;

         /// <summary>
         /// Runs on every request, postbacks included, so the thirty-day window is recomputed from
         /// the clock each time. The dropdowns are filled only on the first request because
         /// SetTodayStat clears and reselects them, which would overwrite the user's choices on a
         /// postback.
         /// </summary>
         protected void Page_Load(object sender, EventArgs e)
             {
             CheckPower(CurrentAdmin.Powers.SaleState);
             CanExportSale = CurrentAdmin.Powers.ExportSaleState;
             _startTime = DateTime.Now.AddDays(-30);
             _endTime = DateTime.Now;
             if (!IsPostBack)
                 {
                 SetTodayStat();
                 }
             //隐藏图例
             Chart1.Legend.Enabled = false;
             }

        /// <summary>
        /// Shows the two headline figures and fills the six date dropdowns, defaulting to a range
        /// from this month last year to today. Every list starts with a placeholder item whose
        /// value is "0", which puts month n at index n in the month lists.
        /// </summary>
        private void SetTodayStat()
            {
            var orderDB = new OrderDB();
            // GetOrderCount and GetSellTotal get 0, the same argument InitOrderAnalysis and
            // InitSellAnalysis pass for the point dated at the end of their window. The "{0:c}"
            // format shows the total in the current culture's currency format.
            lblOrderCount.Text = "<b>" + orderDB.GetOrderCount(0) + "</b>";
            lblSellTotal.Text = "<b>" + string.Format("{0:c}", orderDB.GetSellTotal(0)) + "</b>";

            //开始日期
            //开始年份
            ddlStartTimeYear.Items.Clear();
            ddlStartTimeYear.AutoPostBack = true;
            var itemY = new ListItem("开始年份", "0");
            ddlStartTimeYear.Items.Add(itemY);
            // Twenty years, newest first, from the current year back nineteen more. The default
            // selections below rely on the current and previous year being in this list.
            for (var i = 0; i < 20; i++)
                {
                itemY = new ListItem((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                ddlStartTimeYear.Items.Add(itemY);
                }
            //结束年份
            ddlEndTimeYear.Items.Clear();
            ddlEndTimeYear.AutoPostBack = true;
            var itemEY = new ListItem("结束年份", "0");
            ddlEndTimeYear.Items.Add(itemEY);
            for (var i = 0; i < 20; i++)
                {
                itemY = new ListItem((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                ddlEndTimeYear.Items.Add(itemY);
                }

            ddlStartTimeMonth.Items.Clear();
            ddlStartTimeMonth.AutoPostBack = true;
            var itemM = new ListItem("开始月份", "0");
            ddlStartTimeMonth.Items.Add(itemM);
            ddlStartTimeMonth.AutoPostBack = true;
            for (var i = 1; i <= 12; i++)
                {
                itemY = new ListItem(i.ToString(), i.ToString());
                ddlStartTimeMonth.Items.Add(itemY);
                }

            ddlEndTimeMonth.Items.Clear();
            ddlEndTimeMonth.AutoPostBack = true;
            var itemeM = new ListItem("结束月份", "0");
            ddlEndTimeMonth.Items.Add(itemeM);
            for (var i = 1; i <= 12; i++)
                {
                itemY = new ListItem(i.ToString(), i.ToString());
                ddlEndTimeMonth.Items.Add(itemY);
                }

            // The day lists get only their placeholder here; Init_ddlDay appends the real days
            // once the default year and month are chosen below.
            ddlStartTimeDay.Items.Clear();
            var item = new ListItem("开始日期", "0");
            ddlStartTimeDay.Items.Add(item);

            ddlEndTimeDay.Items.Clear();
            var item2 = new ListItem("结束日期", "0");
            ddlEndTimeDay.Items.Add(item2);

            // These selections must be made before the Init_ddlDay calls, which read them to size
            // the day lists.
            ddlStartTimeYear.SelectedValue = (DateTime.Now.Year - 1).ToString();
            ddlStartTimeMonth.SelectedValue = (DateTime.Now.Month).ToString();

            ddlEndTimeYear.SelectedValue = (DateTime.Now.Year).ToString();
            ddlEndTimeMonth.SelectedValue = (DateTime.Now.Month).ToString();

            // SelectedIndex serves as the month number because the placeholder at index 0 shifts
            // month n to index n; with month 3 selected, the index is 3.
            Init_ddlDay(int.Parse(ddlStartTimeYear.SelectedValue), ddlStartTimeMonth.SelectedIndex, ddlStartTimeDay);
            Init_ddlDay(int.Parse(ddlEndTimeYear.SelectedValue), ddlEndTimeMonth.SelectedIndex, ddlEndTimeDay);


            // The item count is the month length plus the placeholder. The start list is for the
            // same month one year back, so it can be shorter than this month only for February. On
            // the 29th of a leap-year February, last year's list has 29 items, 29 >= 29 holds, and
            // day 28 is chosen instead of a missing 29; otherwise today's day number is selected.
            ddlStartTimeDay.SelectedValue = DateTime.Now.Day >= ddlStartTimeDay.Items.Count ? (DateTime.Now.Day - 1).ToString() : (DateTime.Now.Day).ToString();
            // The end list is built for the current month, so today's day number is always in it.
            ddlEndTimeDay.SelectedValue = DateTime.Now.Day.ToString();
            }

        /// <summary>
        /// 初始化时间统计数据
        /// </summary>
        private void InitTimeAnalysis()
            {
            decimal total;
            var orderDB = new OrderDB();
            // Sets up the chart for the hourly mode: the primary X axis labels use the "HH" hour
            // pattern and are drawn at a 24-degree angle.
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "HH";
            Chart1.Series["OrderAnalysis"].Color = Color.DarkCyan;
            // SetAxisInterval2 sets a one-hour interval on AxisX2, the secondary X axis, not on
            // the AxisX formatted above.
            SetAxisInterval2(Chart1.ChartAreas["Default"].AxisX2, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Hours);
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 24;
            // Writes into the existing series TimeAnalysis and OrderAnalysis by name and creates
            // neither. btnCreat_Click does not clear the chart before calling this method.
            Chart1.Series["TimeAnalysis"].ShowLabelAsValue = true;

            // A second series holds the same points, drawn as a semi-transparent spline (alpha
            // 150) over the TimeAnalysis series.
            var series0 = new Dundas.Charting.WebControl.Series("Spline");
            series0.ChartType = "Spline";
            series0.BorderWidth = 2;
            series0.ShadowOffset = 2;
            series0.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);

            // One GetTimeSellTotal query per hour from 0 to 23, giving 24 points. Their X values
            // are strings such as "0:00" and "13:00", not DateTime values.
            for (var i = 0; i < 24; i++)
                {
                total = orderDB.GetTimeSellTotal(i);
                Chart1.Series["TimeAnalysis"].Points.AddXY(i + ":00", total);
                series0.Points.AddXY(i + ":00", total);
                }
            Chart1.Series.Add(series0);
            }

        /// <summary>
        /// 初始化订单统计数据
        /// </summary>
        private void InitOrderAnalysis()
            {
            int count;
            var orderDB = new OrderDB();
            // "M" formats a date as month and day, used together with a one-day interval on the
            // primary X axis.
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "M";
            Chart1.Series["OrderAnalysis"].Color = Color.DarkCyan;
            SetAxisInterval(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Days);
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["OrderAnalysis"].ShowLabelAsValue = true;

            var series0 = new Dundas.Charting.WebControl.Series("Spline");
            series0.ChartType = "Spline";
            series0.BorderWidth = 3;
            series0.ShadowOffset = 2;
            series0.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);


            // Walks _startTime forward one day at a time; days is the number of whole days left to
            // _endTime and is what GetOrderCount receives. With the Page_Load window, the first
            // point gets 30 and later points get 29, 28 and so on down to 0. TimeSpan.Days
            // truncates toward zero, so a gap of under a day in either direction reads as 0, and
            // the loop stops only once _startTime is at least a full day past _endTime.
            while ((_endTime - _startTime).Days >= 0)
                {
                var days = (_endTime - _startTime).Days;
                var time = _startTime;
                count = orderDB.GetOrderCount(days);

                Chart1.Series["OrderAnalysis"].Points.AddXY(time, count);
                series0.Points.AddXY(time, count);
                // The loop ends because this advances the field itself rather than a local, which
                // leaves _startTime past _endTime for the rest of the request.
                _startTime = _startTime.AddDays(1);
                }


            Chart1.Series.Add(series0);
            }

        /// <summary>
        /// 初始化销售统计数据
        /// </summary>
        private void InitSellAnalysis()
            {
            decimal total;
            var orderDB = new OrderDB();
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "M";
            Chart1.Series["SellAnalysis"].Color = Color.DarkCyan;
            SetAxisInterval(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Days);
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["SellAnalysis"].ShowLabelAsValue = true;

            var series0 = new Dundas.Charting.WebControl.Series("Spline");
            series0.ChartType = "Spline";
            series0.BorderWidth = 3;
            series0.ShadowOffset = 2;
            series0.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);


            // Same day walk as InitOrderAnalysis, but each step asks GetSellTotal for a decimal
            // total and plots it into SellAnalysis.
            while ((_endTime - _startTime).Days >= 0)
                {
                var days = (_endTime - _startTime).Days;
                var time = _startTime;
                total = orderDB.GetSellTotal(days);

                Chart1.Series["SellAnalysis"].Points.AddXY(time, total);
                series0.Points.AddXY(time, total);
                _startTime = _startTime.AddDays(1);
                }


            Chart1.Series.Add(series0);
            }

        /// <summary>
        /// Uses offset 0 with an Auto offset type.
        /// </summary>
        public void SetAxisInterval(Dundas.Charting.WebControl.Axis axis, double interval, Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
            {
            SetAxisInterval(axis, interval, intervalType, 0, Dundas.Charting.WebControl.DateTimeIntervalType.Auto);
            }

        /// <summary>
        /// The numbered variants differ only in the offset type they pass on: 2 uses hours, 3
        /// years, 4 months and 5 days, each with offset 0.
        /// </summary>
        public void SetAxisInterval2(Dundas.Charting.WebControl.Axis axis, double interval, Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
            {
            SetAxisInterval(axis, interval, intervalType, 0, Dundas.Charting.WebControl.DateTimeIntervalType.Hours);
            }

        public void SetAxisInterval3(Dundas.Charting.WebControl.Axis axis, double interval, Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
            {
            SetAxisInterval(axis, interval, intervalType, 0, Dundas.Charting.WebControl.DateTimeIntervalType.Years);
            }

        public void SetAxisInterval4(Dundas.Charting.WebControl.Axis axis, double interval, Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
            {
            SetAxisInterval(axis, interval, intervalType, 0, Dundas.Charting.WebControl.DateTimeIntervalType.Months);
            }
        public void SetAxisInterval5(Dundas.Charting.WebControl.Axis axis, double interval, Dundas.Charting.WebControl.DateTimeIntervalType intervalType)
            {
            SetAxisInterval(axis, interval, intervalType, 0, Dundas.Charting.WebControl.DateTimeIntervalType.Days);
            }

        /// <summary>
        /// Applies one interval, unit and offset to the labels, major tick marks and major grid of
        /// the axis so all three line up. For example, interval 1 with Months gives a label, a tick
        /// and a grid line at every month.
        /// </summary>
        public void SetAxisInterval(Dundas.Charting.WebControl.Axis axis, double interval, Dundas.Charting.WebControl.DateTimeIntervalType intervalType, double intervalOffset, Dundas.Charting.WebControl.DateTimeIntervalType intervalOffsetType)
            {

            // axis labels    
            axis.LabelStyle.Interval = interval;
            axis.LabelStyle.IntervalType = intervalType;
            axis.LabelStyle.IntervalOffset = intervalOffset;
            axis.LabelStyle.IntervalOffsetType = intervalOffsetType;

            // axis grid  
            axis.MajorTickMark.Interval = interval;
            axis.MajorTickMark.IntervalType = intervalType;
            axis.MajorTickMark.IntervalOffset = intervalOffset;
            axis.MajorTickMark.IntervalOffsetType = intervalOffsetType;

            axis.MajorGrid.Interval = interval;
            axis.MajorGrid.IntervalType = intervalType;
            axis.MajorGrid.IntervalOffset = intervalOffset;
            axis.MajorGrid.IntervalOffsetType = intervalOffsetType;
            }

        /// <summary>
        /// 绑定订单数据
        /// </summary>
        private void BindOrders(DateTime startTime, DateTime endTime)
            {
            int itemCount;
            var orderDB = new OrderDB();
            Chart1.Series["OrderAnalysis"].Color = Color.DarkCyan;
            // Y axis in steps of 20 using the Number unit; BindSells leaves its Y axis interval
            // untouched.
            SetAxisInterval(Chart1.ChartAreas["Default"].AxisY, 20, Dundas.Charting.WebControl.DateTimeIntervalType.Number);

            // The X step matches the granularity of one year, month or day. With none of rb1 to
            // rb3 checked, neither this block nor the plotting block below runs.
            if (rb1.Checked)
                {
                SetAxisInterval3(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Years);
                }
            else if (rb2.Checked)
                {
                SetAxisInterval4(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Months);
                }
            else if (rb3.Checked)
                {
                SetAxisInterval5(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Days);
                }
            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["OrderAnalysis"].ShowLabelAsValue = true;

            var series0 = new Dundas.Charting.WebControl.Series("Spline2");
            series0.ChartType = "Spline";
            series0.BorderWidth = 3;
            series0.ShadowOffset = 2;
            series0.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);

            if (rb1.Checked)
                {
                Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "yyyy";
                // The loop runs from start year to end year inclusive. years is counted back from
                // the current year, so offset 0 is the current year.
                while (endTime.Year - startTime.Year >= 0)
                    {
                    // For example, in 2023 a range of 2021 to 2023 asks for offsets 2, 1 and 0,
                    // plotted at 2021, 2022 and 2023.
                    var years = DateTime.Now.Year - startTime.Year;
                    itemCount = orderDB.GetYearOrderCount(years);

                    Chart1.Series["OrderAnalysis"].Points.AddXY(startTime, itemCount);
                    startTime = startTime.AddYears(1);
                    }
                }
            else if (rb2.Checked)
                {
                Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "Y";
                // The year*12+month key turns each calendar month into one rising number, so the
                // comparison ignores the day. From month 11 of year Y to month 2 of year Y+1, the
                // keys run 12Y+11, 12Y+12, 12Y+13 and 12Y+14, giving four points.
                while (endTime.Year * 12 + endTime.Month >= startTime.Year * 12 + startTime.Month)
                    {
                    // Counts back from the current month. Now in month 5 of year Y with a start in
                    // month 11 of Y-1 gives 12 + (5 - 11) = 6, and the value drops by one each
                    // time startTime moves on.
                    var months = (DateTime.Now.Year - startTime.Year) * 12 + (DateTime.Now.Month - startTime.Month);
                    itemCount = orderDB.GetMonthOrderCount(months);

                    Chart1.Series["OrderAnalysis"].Points.AddXY(startTime, itemCount);
                    series0.Points.AddXY(startTime, itemCount);
                    // AddMonths clamps a day such as 31 to the last day of a shorter month, and
                    // later months keep that smaller day; the month key above ignores the day.
                    startTime = startTime.AddMonths(1);
                    }
                }
            else if (rb3.Checked)
                {
                Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "D";
                // days is the whole-day length of the range and daysOffset the whole days from
                // startTime back to now, and both drop by one per step. A 5-day range starting 12
                // days ago makes 6 queries with offsets 12 down to 7.
                var timeSpan = endTime - startTime;
                var days = timeSpan.Days;
                var daysOffset = (DateTime.Now - startTime).Days;
                while (days >= 0)
                    {
                    itemCount = orderDB.GetDayOrderCount(daysOffset);

                    Chart1.Series["OrderAnalysis"].Points.AddXY(startTime, itemCount);
                    series0.Points.AddXY(startTime, itemCount);
                    startTime = startTime.AddDays(1);
                    days--;
                    daysOffset--;
                    }
                }
            }

        /// <summary>
        /// 绑定销售额数据
        /// </summary>
        private void BindSells(DateTime startTime, DateTime endTime)
            {
            decimal total;
            var orderDB = new OrderDB();
            // Same structure as BindOrders, but plots GetYearSellTotal, GetMonthSellTotal or
            // GetDaySellTotal into SellAnalysis.
            Chart1.Series["SellAnalysis"].Color = Color.DarkCyan;
            if (rb1.Checked)
                {
                SetAxisInterval3(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Years);
                }
            else if (rb2.Checked)
                {
                SetAxisInterval4(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Months);
                }
            else if (rb3.Checked)
                {
                SetAxisInterval5(Chart1.ChartAreas["Default"].AxisX, 1, Dundas.Charting.WebControl.DateTimeIntervalType.Days);
                }

            Chart1.ChartAreas["Default"].AxisX.LabelStyle.FontAngle = 30;
            Chart1.Series["SellAnalysis"].ShowLabelAsValue = true;

            var series0 = new Dundas.Charting.WebControl.Series("Spline3");
            series0.ChartType = "Spline";
            series0.BorderWidth = 3;
            series0.ShadowOffset = 2;
            series0.Color = System.Drawing.Color.FromArgb(150, 72, 255, 163);

            if (rb1.Checked)
                {
                Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "yyyy";
                // Inclusive year walk, with the offset counted back from the current year as in
                // BindOrders.
                while (endTime.Year - startTime.Year >= 0)
                    {
                    var years = DateTime.Now.Year - startTime.Year;
                    total = orderDB.GetYearSellTotal(years);

                    Chart1.Series["SellAnalysis"].Points.AddXY(startTime, total);
                    startTime = startTime.AddYears(1);
                    }
                }
            else if (rb2.Checked)
                {
                Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "Y";
                // Same month key and offset as in BindOrders: the loop runs while the end month is
                // not before startTime's month.
                while (endTime.Year * 12 + endTime.Month >= startTime.Year * 12 + startTime.Month)
                    {
                    var months = (DateTime.Now.Year - startTime.Year) * 12 + (DateTime.Now.Month - startTime.Month);
                    total = orderDB.GetMonthSellTotal(months);

                    Chart1.Series["SellAnalysis"].Points.AddXY(startTime, total);
                    series0.Points.AddXY(startTime, total);
                    startTime = startTime.AddMonths(1);
                    }
                }
            else if (rb3.Checked)
                {
                Chart1.ChartAreas["Default"].AxisX.LabelStyle.Format = "D";
                var timeSpan = endTime - startTime;
                var days = timeSpan.Days;
                // Same paired counters as the day branch of BindOrders; a range of d days gives d
                // + 1 points.
                var daysOffset = (DateTime.Now - startTime).Days;
                while (days >= 0)
                    {
                    total = orderDB.GetDaySellTotal(daysOffset);

                    Chart1.Series["SellAnalysis"].Points.AddXY(startTime, total);
                    series0.Points.AddXY(startTime, total);
                    startTime = startTime.AddDays(1);
                    days--;
                    daysOffset--;
                    }
                }
            // Added once after whichever branch ran.
            Chart1.Series.Add(series0);
            }


        override protected void OnInit(EventArgs e)
            {
            // The base class initialises first, then the designer hook, which is empty here.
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
            }


        protected void btnCreat_Click(object sender, EventArgs e)
            {
            try
                {
                // Index 2, the hourly mode, needs no date range. Any other index goes down the
                // range path, including -1 when nothing is selected; -1 then matches no case and
                // nothing is drawn.
                if (rblMode.SelectedIndex != 2)//不统计
                    {
                    // Both ends are built from the selected dropdown values; if parsing throws,
                    // control goes to the catch below.
                    var startTime = DateTime.Parse(ddlStartTimeYear.SelectedItem.Value + "-" + ddlStartTimeMonth.SelectedItem.Value + "-" + ddlStartTimeDay.SelectedItem.Value + "-1");
                    var endTime = DateTime.Parse(ddlEndTimeYear.SelectedItem.Value + "-" + ddlEndTimeMonth.SelectedItem.Value + "-" + ddlEndTimeDay.SelectedItem.Value + "-1");
                    // On a reversed range the chart is emptied and the three named series are
                    // re-created empty. Nothing from the last run stays on screen, and later
                    // lookups by name, such as in InitTimeAnalysis, still find them.
                    if (endTime < startTime)
                        {
                        Utils.ShowMsg2(this, "请选择正确时间");
                        Chart1.Series.Clear();
                        var series01 = new Dundas.Charting.WebControl.Series("OrderAnalysis");
                        Chart1.Series.Add(series01);
                        var series02 = new Dundas.Charting.WebControl.Series("SellAnalysis");
                        Chart1.Series.Add(series02);
                        var series0 = new Dundas.Charting.WebControl.Series("TimeAnalysis");
                        Chart1.Series.Add(series0);
                        return;
                        }
                    switch (rblMode.SelectedIndex)
                        {
                        case 0://订单数
                            if (rb2.Checked)
                                {
                                // The year difference times 12 plus the month difference may be at
                                // most 30. Month 1 of Y to month 7 of Y+2 gives 24 + 6 = 30 and
                                // passes, while month 8 gives 31 and is refused. The year mode has
                                // no limit beyond the 20 years in the lists.
                                if ((int.Parse(ddlEndTimeYear.SelectedItem.Value) - int.Parse(ddlStartTimeYear.SelectedItem.Value)) * 12 + (int.Parse(ddlEndTimeMonth.SelectedItem.Value) - int.Parse(ddlStartTimeMonth.SelectedItem.Value)) > 30)
                                    {
                                    Utils.ShowMsg2(this, "开始和结束所选月份不能超过30个月");
                                    return;
                                    }
                                }
                            else if (rb3.Checked)
                                {
                                // A TimeSpan.Days of up to 30 is allowed, which BindOrders turns
                                // into at most 31 daily points.
                                if ((endTime - startTime).Days > 30)
                                    {
                                    Utils.ShowMsg2(this, "开始和结束所选日期不能超过30天");
                                    return;
                                    }
                                }
                            // Only this mode's series is re-created before binding, so series from
                            // other modes are gone from the chart afterwards.
                            Chart1.Series.Clear();
                            var series01 = new Dundas.Charting.WebControl.Series("OrderAnalysis");
                            Chart1.Series.Add(series01);
                            BindOrders(startTime, endTime);
                            break;
                        case 1://销售额
                            if (rb2.Checked)
                                {
                                if ((int.Parse(ddlEndTimeYear.SelectedItem.Value) - int.Parse(ddlStartTimeYear.SelectedItem.Value)) * 12 + (int.Parse(ddlEndTimeMonth.SelectedItem.Value) - int.Parse(ddlStartTimeMonth.SelectedItem.Value)) > 30)
                                    {
                                    Utils.ShowMsg2(this, "开始和结束所选月份不能超过30个月");
                                    return;
                                    }
                                }
                            else if (rb3.Checked)
                                {
                                if ((endTime - startTime).Days > 30)
                                    {
                                    Utils.ShowMsg2(this, "开始和结束所选日期不能超过30天");
                                    return;
                                    }
                                }
                            Chart1.Series.Clear();
                            var series02 = new Dundas.Charting.WebControl.Series("SellAnalysis");
                            Chart1.Series.Add(series02);
                            BindSells(startTime, endTime);
                            break;
                        }
                    }
                else//时间段订单量统计
                    {
                    InitTimeAnalysis();
                    }
                }
            catch
                {
                // Any exception from parsing, validation or the data calls ends in the same
                // message asking for a correct time.
                Utils.ShowMsg2(this, "请选择正确时间");
                }
            }

        protected void btnExport_Click(object sender, EventArgs e)
            {
            // Without the export power the click does nothing and shows no message.
            if (CanExportSale == false)
                {
                }
            else
                {
                string orderDateType = "";
                string orderDateName = "";
                try
                    {
                    if (rblMode.SelectedIndex != 2)//不统计
                        {
                        var startTime = DateTime.Parse(ddlStartTimeYear.SelectedItem.Value + "-" + ddlStartTimeMonth.SelectedItem.Value + "-" + ddlStartTimeDay.SelectedItem.Value + "-1");
                        var endTime = DateTime.Parse(ddlEndTimeYear.SelectedItem.Value + "-" + ddlEndTimeMonth.SelectedItem.Value + "-" + ddlEndTimeDay.SelectedItem.Value + "-1");
                        if (endTime < startTime)
                            {
                            Utils.ShowMsg2(this, "请选择正确时间");
                            return;
                            }

                        // Cases 0 and 1 set the same type and file name text, and the procedure
                        // call below carries no mode, so both modes send identical parameters.
                        switch (rblMode.SelectedIndex)
                            {
                            case 0://订单数
                                if (rb1.Checked)
                                    {
                                    orderDateType = "year";
                                    // The file name uses "yyyy" for yearly ranges, the "Y"
                                    // year-and-month pattern for monthly ones and the "D" long
                                    // date for daily ones, each followed by fixed suffix text.
                                    orderDateName = string.Format("{0:yyyy}", startTime) + "年-" + string.Format("{0:yyyy}", endTime) + "年销量";
                                    }
                                else if (rb2.Checked)
                                    {
                                    orderDateType = "month";
                                    orderDateName = string.Format("{0:Y}", startTime) + "-" + string.Format("{0:Y}", endTime) + "销量";

                                    // Same month and day limits as btnCreat_Click; the name and
                                    // type are already set, but returning here means no file is
                                    // written.
                                    if ((int.Parse(ddlEndTimeYear.SelectedItem.Value) - int.Parse(ddlStartTimeYear.SelectedItem.Value)) * 12 + (int.Parse(ddlEndTimeMonth.SelectedItem.Value) - int.Parse(ddlStartTimeMonth.SelectedItem.Value)) > 30)
                                        {
                                        Utils.ShowMsg2(this, "开始和结束所选月份不能超过30个月");
                                        return;
                                        }
                                    }
                                else if (rb3.Checked)
                                    {
                                    orderDateType = "day";
                                    orderDateName = string.Format("{0:D}", startTime) + "-" + string.Format("{0:D}", endTime) + "销量";

                                    if ((endTime - startTime).Days > 30)
                                        {
                                        Utils.ShowMsg2(this, "开始和结束所选日期不能超过30天");
                                        return;
                                        }
                                    }
                                break;
                            case 1://销售额
                                if (rb1.Checked)
                                    {
                                    orderDateType = "year";
                                    orderDateName = string.Format("{0:yyyy}", startTime) + "年-" + string.Format("{0:yyyy}", endTime) + "年销量";
                                    }
                                else if (rb2.Checked)
                                    {
                                    orderDateName = string.Format("{0:Y}", startTime) + "-" + string.Format("{0:Y}", endTime) + "销量";
                                    orderDateType = "month";
                                    if ((int.Parse(ddlEndTimeYear.SelectedItem.Value) - int.Parse(ddlStartTimeYear.SelectedItem.Value)) * 12 + (int.Parse(ddlEndTimeMonth.SelectedItem.Value) - int.Parse(ddlStartTimeMonth.SelectedItem.Value)) > 30)
                                        {
                                        Utils.ShowMsg2(this, "开始和结束所选月份不能超过30个月");
                                        return;
                                        }
                                    }
                                else if (rb3.Checked)
                                    {
                                    orderDateName = string.Format("{0:D}", startTime) + "-" + string.Format("{0:D}", endTime) + "销量";
                                    orderDateType = "day";
                                    if ((endTime - startTime).Days > 30)
                                        {
                                        Utils.ShowMsg2(this, "开始和结束所选日期不能超过30天");
                                        return;
                                        }
                                    }
                                break;
                            }


                        // The procedure receives the granularity word and the parsed range, and
                        // only the first table it returns is exported.
                        var parms = new SqlParameter[]
                                        {
                                MeltaRoDB.AddInParam("@OrderDateType", SqlDbType.VarChar, 8, orderDateType),
                                MeltaRoDB.AddInParam("@startTime", SqlDbType.DateTime, 8, startTime),
                                MeltaRoDB.AddInParam("@endTime", SqlDbType.DateTime, 8, endTime)
                                        };
                        var ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_Orders_Search", parms);

                        CreateXls(ds.Tables[0], orderDateName);
                        }
                    else//时间段订单量统计
                        {
                        // The hourly export takes its range from the Page_Load window, the last 30
                        // days up to now, not from the dropdowns. It declares the type parameter
                        // with size 4, enough for "hour".
                        orderDateType = "hour";
                        var parms = new SqlParameter[]
                                        {
                                MeltaRoDB.AddInParam("@OrderDateType", SqlDbType.VarChar, 4, orderDateType),
                                MeltaRoDB.AddInParam("@startTime", SqlDbType.DateTime, 8, _startTime),
                                MeltaRoDB.AddInParam("@endTime", SqlDbType.DateTime, 8, _endTime)
                                        };
                        var ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_Orders_Search", parms);

                        orderDateName = "每个时间段销量(小时为区间)";
                        CreateXls(ds.Tables[0], orderDateName);
                        }
                    }
                catch
                    {
                    // Same catch-all as in btnCreat_Click: any failure shows the message about
                    // choosing a correct time.
                    Utils.ShowMsg2(this, "请选择正确时间");
                    }
                }
            }

        public void CreateXls(System.Data.DataTable dtData, string FileName)
            {

            // FileName is passed both to the ExcelBook constructor and to WriteExcelToClient.
            ExcelBook excelBook = new ExcelBook(dtData, FileName);
            ExcelColumnCollection ecc = new ExcelColumnCollection();

            // Three headings, in order: sales count, sales total and sales time.
            ecc.Add(new ExcelColumn("销售总数"));
            ecc.Add(new ExcelColumn("销售总额"));
            ecc.Add(new ExcelColumn("销售时间"));
            excelBook.AddColumnNamesCollection(ecc);

            excelBook.IsAutoFitWidth = true;
            excelBook.WriteExcelToClient(FileName);
            }

        protected void rblMode_SelectedIndexChanged(object sender, EventArgs e)
            {
            // Only the hourly mode hides the date search panel, since it ignores the dropdowns.
            if (rblMode.SelectedIndex == 2)
                {
                pnlSearch.Visible = false;
                }
            else
                {
                pnlSearch.Visible = true;
                }
            }

        protected void ddlStartTime_Year_Month_SelectedIndexChanged(object sender, EventArgs e)
            {
            // Rebuilds the start day list for the selected year and month. February gets 29 days
            // when DateTime.IsLeapYear says so, and 28 otherwise.
            var year = int.Parse(ddlStartTimeYear.SelectedValue);
            // A month value of 0, the placeholder, matches no case and leaves _days as it was,
            // which is 0 on a fresh postback.
            switch (int.Parse(ddlStartTimeMonth.SelectedValue))
                {
                case 1:
                    _days = 31;
                    break;
                case 2:
                    if (DateTime.IsLeapYear(year))
                        {
                        _days = 29;
                        }
                    else
                        {
                        _days = 28;
                        }
                    break;
                case 3:
                    _days = 31;
                    break;
                case 4:
                    _days = 30;
                    break;
                case 5:
                    _days = 31;
                    break;
                case 6:
                    _days = 30;
                    break;
                case 7:
                    _days = 31;
                    break;
                case 8:
                    _days = 31;
                    break;
                case 9:
                    _days = 30;
                    break;
                case 10:
                    _days = 31;
                    break;
                case 11:
                    _days = 30;
                    break;
                case 12:
                    _days = 31;
                    break;
                }
            // A year value of 0, the placeholder, sets _days to 0 here so the rebuilt list holds
            // only the placeholder.
            if (year == 0)
                {
                _days = 0;
                }

            // Clearing discards the previous day selection, so the list starts again from the
            // placeholder.
            ddlStartTimeDay.Items.Clear();
            var item = new ListItem("开始日期", "0");
            ddlStartTimeDay.Items.Add(item);
            for (var i = 1; i <= _days; i++)
                {
                item = new ListItem(i.ToString(), i.ToString());
                ddlStartTimeDay.Items.Add(item);
                }
            }

        protected void ddlEndTime_Year_Month_SelectedIndexChanged(object sender, EventArgs e)
            {
            // Mirror of the start handler for the end lists; both handlers write the shared _days
            // field.
            var year = int.Parse(ddlEndTimeYear.SelectedValue);

            switch (int.Parse(ddlEndTimeMonth.SelectedValue))
                {
                case 1:
                    _days = 31;
                    break;
                case 2:
                    if (DateTime.IsLeapYear(year))
                        {
                        _days = 29;
                        }
                    else
                        {
                        _days = 28;
                        }
                    break;
                case 3:
                    _days = 31;
                    break;
                case 4:
                    _days = 30;
                    break;
                case 5:
                    _days = 31;
                    break;
                case 6:
                    _days = 30;
                    break;
                case 7:
                    _days = 31;
                    break;
                case 8:
                    _days = 31;
                    break;
                case 9:
                    _days = 30;
                    break;
                case 10:
                    _days = 31;
                    break;
                case 11:
                    _days = 30;
                    break;
                case 12:
                    _days = 31;
                    break;
                }
            if (year == 0)
                {
                _days = 0;
                }

            ddlEndTimeDay.Items.Clear();
            var item = new ListItem("结束日期", "0");
            ddlEndTimeDay.Items.Add(item);
            for (var i = 1; i <= _days; i++)
                {
                item = new ListItem(i.ToString(), i.ToString());
                ddlEndTimeDay.Items.Add(item);
                }
            }

        protected void Init_ddlDay(int year, int month, DropDownList dropDownList)
            {
            // Appends days 1 through the month's length without clearing the list or adding a
            // placeholder, so callers must do both first, as SetTodayStat does. A month outside 1
            // to 12 leaves _days unchanged, so the list gets whatever length the previous call
            // set. Month 2 of a leap year appends 1 to 29.
            switch (month)
                {
                case 1:
                    _days = 31;
                    break;
                case 2:
                    if (DateTime.IsLeapYear(year))
                        {
                        _days = 29;
                        }
                    else
                        {
                        _days = 28;
                        }
                    break;
                case 3:
                    _days = 31;
                    break;
                case 4:
                    _days = 30;
                    break;
                case 5:
                    _days = 31;
                    break;
                case 6:
                    _days = 30;
                    break;
                case 7:
                    _days = 31;
                    break;
                case 8:
                    _days = 31;
                    break;
                case 9:
                    _days = 30;
                    break;
                case 10:
                    _days = 31;
                    break;
                case 11:
                    _days = 30;
                    break;
                case 12:
                    _days = 31;
                    break;
                }
            for (var i = 1; i <= _days; i++)
                {
                var item = new ListItem(i.ToString(), i.ToString());
                dropDownList.Items.Add(item);
                }
            }
        }
    }
