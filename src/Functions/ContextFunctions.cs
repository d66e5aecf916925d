/*
 * Provides spreadsheet-style functions (date and time, logical, math and text) for an expression
 * engine, each tagged with a FunctionDescription category key and ParameterDescription texts that
 * describe it to callers. Most functions take nullable arguments and return null when a required
 * argument is null, so a missing value passes through an expression instead of raising an error.
 * Some functions build on others: WORKDAY repeatedly calls NETWORKDAYS, AVERAGE reuses SUM and
 * COUNT, TODATE forwards to DATEVALUE, and the three rounding functions share the private Round
 * helper. The class has no fields, but NOW, TODAY, TIME, RAND and RANDBETWEEN read the clock or a
 * fresh Random on each call, and the parsing, formatting, casing and week functions follow the
 * current culture.
 */
using TALDAREN.Framework.Expression.Attributes;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

/// <summary>
/// 函数
/// </summary>
namespace TALDAREN.Framework.Expression.Functions
{
    /// <summary>
    /// 上下文函数
    /// </summary>
    public class ContextFunctions
    {
        /// <summary>
        /// 上下文名称
        /// </summary>
        public const string ContextName = "this";

        /// <summary>
        /// 逻辑函数类型键
        /// </summary>
        public const string LogicalFunctionTypeKey = "逻辑";

        /// <summary>
        /// 数学函数类型键
        /// </summary>
        public const string MathFunctionTypeKey = "数学";

        /// <summary>
        /// 文本函数类型键
        /// </summary>
        public const string TextFunctionTypeKey = "文本";

        /// <summary>
        /// 日期与时间函数类型键
        /// </summary>
        public const string DateTimeFunctionTypeKey = "日期与时间";

        #region Datetime

        /// <summary>
        /// 返回特定日期的日期值
        /// </summary>
        /// <param name="year">代表年份的数值</param>
        /// <param name="month">代表月份的数值</param>
        /// <param name="day">代表月份中第几天的数值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回特定日期的日期值", Example = "DATE(2024, 1, 1)")]
        public DateTime? DATE(
            [ParameterDescription("代表年份的数值")]
            decimal? year,
            [ParameterDescription("代表月份的数值")]
            decimal? month,
            [ParameterDescription("代表月份中第几天的数值")]
            decimal? day)
        {
            // A null in any part gives null, not an exception.
            if (year == null || month == null || day == null) return null;
            // decimal.ToInt32 drops the fractional part, so DATE(2024.9, 1, 1) is 2024-01-01.
            // Parts out of range, such as month 13 or DATE(2024, 2, 30), make the DateTime
            // constructor throw instead of rolling over into the next month.
            return new DateTime(decimal.ToInt32(year.Value), decimal.ToInt32(month.Value), decimal.ToInt32(day.Value)).Date;
        }

        /// <summary>
        /// 从字符串转化为日期值
        /// </summary>
        /// <param name="date_text">日期字符串</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "从字符串转化为日期值", Example = "DATEVALUE(\"2024-01-01\")")]
        public DateTime? DATEVALUE(
            [ParameterDescription("日期字符串")]
            string date_text)
        {
            // Null, empty or whitespace text gives null. Text that fails to parse under the
            // current culture also gives null rather than throwing.
            if (string.IsNullOrWhiteSpace(date_text)) return null;
            if (!DateTime.TryParse(date_text, out DateTime result)) return null;
            // The time of day is dropped, so "2024-01-01 13:45" becomes midnight of that day.
            return result.Date;
        }

        /// <summary>
        /// 返回特定时间的时间值
        /// </summary>
        /// <param name="hour">代表小时的数值</param>
        /// <param name="minute">代表分钟的数值</param>
        /// <param name="second">代表秒的数值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回特定时间的时间值", Example = "TIME(12, 0, 0)")]
        public DateTime? TIME(
            [ParameterDescription("代表小时的数值")]
            decimal? hour,
            [ParameterDescription("代表分钟的数值")]
            decimal? minute,
            [ParameterDescription("代表秒的数值")]
            decimal? second)
        {
            // The hour, minute and second are placed on today's local date. Fractions are
            // truncated, so TIME(12.9, 0, 0) is 12:00:00. An hour of 24 or a minute or second of
            // 60 makes the constructor throw.
            if (hour == null || minute == null || second == null) return null;
            return new DateTime(DateTime.Today.Year,
                DateTime.Today.Month,
                DateTime.Today.Day,
                decimal.ToInt32(hour.Value),
                decimal.ToInt32(minute.Value),
                decimal.ToInt32(second.Value));
        }

        /// <summary>
        /// 从字符串转化为时间值
        /// </summary>
        /// <param name="time_text">时间字符串</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "从字符串转化为时间值", Example = "TIMEVALUE(\"12:00:00\")")]
        public DateTime? TIMEVALUE(
            [ParameterDescription("时间字符串")]
            string time_text)
        {
            // Unlike DATEVALUE, the time of day is kept. A time-only string such as "12:00:00"
            // parses onto the current date, and a date-only string gives midnight of that date.
            if (string.IsNullOrWhiteSpace(time_text)) return null;
            if (!DateTime.TryParse(time_text, out DateTime result)) return null;
            return result;
        }

        /// <inheritdoc cref="DATEVALUE(string)"/>
        [Obsolete]
        [FunctionDescription(TextFunctionTypeKey, Hidden = true)]
        public DateTime? TODATE(string date_text)
        {
            // This is a hidden alias filed under the text category. It returns exactly what
            // DATEVALUE returns.
            return DATEVALUE(date_text);
        }

        /// <summary>
        /// 返回两个日期值之间的天数
        /// </summary>
        /// <param name="end_date">结束日期</param>
        /// <param name="start_date">起始日期</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回两个日期值之间的天数", Example = "DAYS(Date1, Date2)")]
        public decimal? DAYS(
            [ParameterDescription("结束日期")]
            DateTime? end_date,
            [ParameterDescription("起始日期")]
            DateTime? start_date)
        {
            // Either date missing gives null.
            if (end_date == null || start_date == null) return null;
            // TimeSpan.Days counts whole days only, truncated toward zero, and time of day is
            // included. End 2024-01-02 06:00 minus start 2024-01-01 12:00 is 18 hours, so the
            // result is 0. An end before the start gives a negative count.
            return (end_date.Value - start_date.Value).Days;
        }

        /// <summary>
        /// 计算两个日期值之间的天数、月数或年数
        /// </summary>
        /// <param name="start_date">起始日期</param>
        /// <param name="end_date">结束日期</param>
        /// <param name="unit">比较单位：所需信息的返回类型（"Y","M","D"）</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "计算两个日期值之间的天数、月数或年数", Example = "DATEDIF(Date1, Date2, \"D\")")]
        public decimal? DATEDIF(
            [ParameterDescription("起始日期")]
            DateTime? start_date,
            [ParameterDescription("结束日期")]
            DateTime? end_date,
            [ParameterDescription("比较单位：所需信息的返回类型（\"Y\",\"M\",\"D\"）")]
            string unit)
        {
            // The unit must be exactly "Y", "M" or "D", and the match is case-sensitive. Any other
            // unit reaches the final return null.
            if (start_date == null || end_date == null || unit == null) return null;
            switch (unit)
            {
                case "Y":
                    // The raw year difference drops by one if the anniversary has not been reached
                    // yet. Start 2020-05-10 and end 2024-05-09 give 4, then the same month with
                    // day 9 < 10 brings it to 3.
                    int years = end_date.Value.Year - start_date.Value.Year;
                    if (
                        end_date.Value.Month < start_date.Value.Month
                        ||
                        (
                            end_date.Value.Month == start_date.Value.Month
                            &&
                            end_date.Value.Day < start_date.Value.Day
                        )
                    ) years--;
                    return years;
                case "M":
                    // Whole months count calendar months and subtract one if the end day is
                    // earlier than the start day. Start 2024-01-31 and end 2024-03-30 give
                    // 0*12+3-1=2, then 30 < 31 brings it to 1.
                    int months = (end_date.Value.Year - start_date.Value.Year) * 12 + end_date.Value.Month - start_date.Value.Month;
                    if (end_date.Value.Day < start_date.Value.Day)
                    {
                        months--;
                    }
                    return months;
                case "D":
                    // This is the same whole-day count as DAYS, but the arguments come in
                    // start-then-end order.
                    return (end_date.Value - start_date.Value).Days;
            }
            return null;
        }

        /// <summary>
        /// 返回当前日期时间值
        /// </summary>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回当前日期时间值", Example = "NOW()")]
        public DateTime NOW()
        {
            // This returns local time with its time of day, read fresh on every call, so two calls
            // in one expression can differ.
            return DateTime.Now;
        }

        /// <summary>
        /// 返回当前日期值
        /// </summary>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回当前日期值", Example = "TODAY()")]
        public DateTime TODAY()
        {
            // This returns today's local date at midnight.
            return DateTime.Today;
        }

        /// <summary>
        /// 返回日期时间值的年份值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回日期时间值的年份值", Example = "YEAR(Date1)")]
        public decimal? YEAR(
            [ParameterDescription("日期时间值")]
            DateTime? datetime)
        {
            // Each component accessor returns null for a null input and widens the int part to
            // decimal. For example, MONTH gives 1 to 12 and HOUR gives 0 to 23.
            if (datetime == null) return null;
            return datetime.Value.Year;
        }

        /// <summary>
        /// 返回日期时间值的月份值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回日期时间值的月份值", Example = "MONTH(Date1)")]
        public decimal? MONTH(
            [ParameterDescription("日期时间值")]
            DateTime? datetime)
        {
            if (datetime == null) return null;
            return datetime.Value.Month;
        }

        /// <summary>
        /// 返回日期时间值的日值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回日期时间值的日值", Example = "DAY(Date1)")]
        public decimal? DAY(
            [ParameterDescription("日期时间值")]
            DateTime? datetime)
        {
            if (datetime == null) return null;
            return datetime.Value.Day;
        }

        /// <summary>
        /// 返回日期时间值的小时值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回日期时间值的小时值", Example = "HOUR(Date1)")]
        public decimal? HOUR(
            [ParameterDescription("日期时间值")]
            DateTime? datetime)
        {
            if (datetime == null) return null;
            return datetime.Value.Hour;
        }

        /// <summary>
        /// 返回日期时间值的分钟值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回日期时间值的分钟值", Example = "MINUTE(Date1)")]
        public decimal? MINUTE(
            [ParameterDescription("日期时间值")]
            DateTime? datetime)
        {
            if (datetime == null) return null;
            return datetime.Value.Minute;
        }

        /// <summary>
        /// 返回日期时间值的秒值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回日期时间值的秒值", Example = "SECOND(Date1)")]
        public decimal? SECOND(
            [ParameterDescription("日期时间值")]
            DateTime? datetime)
        {
            if (datetime == null) return null;
            return datetime.Value.Second;
        }

        /// <summary>
        /// 返回起始日期之前或之后相隔指定工作日的某一日期
        /// </summary>
        /// <param name="start_date">起始日期</param>
        /// <param name="days">工作日天数</param>
        /// <param name="holiday">假期日期</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回起始日期之前或之后相隔指定工作日的某一日期", Example = "WORKDAY(Date1, 3)")]
        public DateTime? WORKDAY(
            [ParameterDescription("起始日期")]
            DateTime? start_date,
            [ParameterDescription("工作日天数")]
            decimal? days,
            [ParameterDescription("假期日期")]
            params DateTime?[] holiday)
        {
            // A null start or day count gives null. No holidays is allowed, since params passes an
            // empty array.
            if (start_date == null || days == null) return null;
            // This counts the working days in the calendar span between start and start+days,
            // including both ends. Negative days count the span backwards, from the result up to
            // the start.
            var result = start_date.Value.AddDays(decimal.ToInt32(days.Value));
            // The closure reads result each time it runs, so every loop pass recounts the span
            // after the last shift. The earlier date always goes first because NETWORKDAYS returns
            // null for a reversed range.
            Func<decimal?> count = () => days < 0 ? NETWORKDAYS(result, start_date, holiday) : NETWORKDAYS(start_date, result, holiday);
            // The span must hold as many working days beyond the start as the whole part of days,
            // plus the start itself when it is one. The shortfall is added as extra calendar
            // days, away from the start, until none is left; each calendar day adds at most one
            // working day, so the result never overshoots. For example, Friday with days=3 spans
            // Friday to Monday, which has 2 of the 4 working days wanted. That gives x=2, then
            // Wednesday.
            var target = Math.Abs(decimal.Truncate(days.Value)) + NETWORKDAYS(start_date, start_date, holiday);
            for (var x = target - count(); x > 0; x = target - count())
            {
                // Math.Sign keeps the shift on the same side of the start as days. With days = 0,
                // target and count are equal, so the start date itself is returned even on a
                // weekend. AddDays keeps the start's time of day.
                result = result.AddDays(Math.Sign(days.Value) * decimal.ToInt32(x.Value));
            }
            return result;
        }

        /// <summary>
        /// 返回起始日期和结束日期之间的全部工作日数
        /// </summary>
        /// <param name="start_date">起始日期</param>
        /// <param name="end_date">结束日期</param>
        /// <param name="holiday">假期日期</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回起始日期和结束日期之间的全部工作日数", Example = "NETWORKDAYS(Date1, Date2)")]
        public decimal? NETWORKDAYS(
            [ParameterDescription("起始日期")]
            DateTime? start_date,
            [ParameterDescription("结束日期")]
            DateTime? end_date,
            [ParameterDescription("假期日期")]
            params DateTime?[] holiday)
        {
            // A missing date or a start after the end gives null. A single day is valid and counts
            // as 1 or 0.
            if (
                start_date == null || end_date == null || start_date > end_date
                ) return null;
            // Time of day is dropped so that dates differing only by hour compare as the same day.
            var x = start_date.Value.Date;
            var y = end_date.Value.Date;
            // The count includes both ends, so Monday to Monday of the same day is 1.
            var days = (y - x).Days + 1;
            // Each full week holds exactly five weekdays, so its two weekend days are removed
            // later in one step. Only the leftover 1 to 6 days need checking day by day.
            var weeks = days / 7;
            if (days > weeks * 7)
            {
                // The week is renumbered Monday=1 through Saturday=6 and Sunday=7, so both weekend
                // days sit at the top of the range.
                var xDayOfWeek = (int)(x.DayOfWeek == DayOfWeek.Sunday ? DayOfWeek.Saturday + 1 : x.DayOfWeek);
                var yDayOfWeek = (int)(y.DayOfWeek == DayOfWeek.Sunday ? DayOfWeek.Saturday + 1 : y.DayOfWeek);
                // If the leftover run wraps past Sunday, y is pushed into the next week so that
                // x..y stays one contiguous run. Friday (5) to Monday (1) becomes 5..8.
                if (yDayOfWeek < xDayOfWeek)
                {
                    yDayOfWeek += 7;
                }
                // The run starts Monday through Saturday. If it reaches 7 or more, it holds both
                // Saturday and Sunday, and a leftover of at most six days cannot reach the next
                // Saturday. If it ends at 6, it holds Saturday only. Friday 2024-01-05 to Monday
                // 2024-01-08 gives days=4, x=5, y=8, so 4-2=2.
                if (xDayOfWeek <= 6)
                {
                    if (yDayOfWeek >= 7)
                    {
                        days -= 2;
                    }
                    else if (yDayOfWeek >= 6)
                    {
                        days -= 1;
                    }
                }
                else if (xDayOfWeek <= 7 && yDayOfWeek >= 7)
                {
                    // The run starts on Sunday (7), so only that Sunday is a weekend day inside
                    // it. y is at least 7 here after the wrap adjustment.
                    days -= 1;
                }
            }
            // Two weekend days are removed per full week. Fourteen days starting on any weekday
            // give weeks=2 and 14-4=10.
            days -= (weeks + weeks);
            // Each holiday inside the range that falls on a weekday subtracts one day, once
            // however often it is listed. Null entries and time of day are ignored.
            if (holiday != null)
            {
                foreach (var date in holiday.Where(x => x != null).Select(x => x.Value.Date).Distinct())
                {
                    if (x <= date && date <= y && date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday)
                    {
                        days -= 1;
                    }
                }
            }
            // This can be 0 when the whole range is weekend days or holidays.
            return days;
        }

        /// <summary>
        /// 返回一周中的第几天数值
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <param name="return_type">可选，返回值类型，默认1</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回一周中的第几天数值", Example = "")]
        public decimal? WEEKDAY(
            [ParameterDescription("日期时间值")]
            DateTime? datetime,
            [ParameterDescription("可选，返回值类型，默认1")]
            decimal? return_type = 1
            )
        {
            // return_type 包括以下类型：
            // 1：星期日是第一天，返回值为[1-7]
            // 2：星期一是第一天，返回值为[1-7]
            // 3：星期一是第一天，返回值为[0-6]
            // 11：星期一是第一天，返回值为[1-7]
            // 12：星期二是第一天，返回值为[1-7]
            // 13：星期三是第一天，返回值为[1-7]
            // 14：星期四是第一天，返回值为[1-7]
            // 15：星期五是第一天，返回值为[1-7]
            // 16：星期六是第一天，返回值为[1-7]
            // 17：星期日是第一天，返回值为[1-7]
            if (datetime == null || return_type == null) return null;
            // .NET numbers the days Sunday=0 through Saturday=6, and every return type below
            // remaps from this.
            var day = (int)datetime.Value.DayOfWeek;
            switch (return_type.Value)
            {
                // Sunday maps to 1 and Saturday to 7.
                case 1M: return day + 1;
                // Monday maps to 1, and Sunday (0) moves to 7.
                case 2M: return day == 0 ? 7 : day;
                // Monday maps to 0 and Sunday to 6.
                case 3M: return (day - 1 == -1) ? 6 : day - 1;
                case decimal _ when return_type >= 11 && return_type <= 17:
                    // The offset is how many days after Monday the chosen first day falls. Type 12
                    // (Tuesday first) has offset 1, so Tuesday (2) gives 1, and Monday (1) gives
                    // 0, which wraps to 7. Type 17 has offset 6, so Sunday (0) gives -6, then 1.
                    var offset = return_type.Value - 11;//同周之内的偏移量
                    var i = day - offset;
                    if (i <= 0) i = 7 + i;
                    return i;
            }
            // Return types outside 1 to 3 and 11 to 17, such as 4 or 18, give null.
            return null;
        }

        /// <summary>
        /// 返回一年中的周数
        /// </summary>
        /// <param name="datetime">日期时间值</param>
        /// <param name="return_type">可选，返回值类型，默认1</param>
        /// <returns></returns>
        [FunctionDescription(DateTimeFunctionTypeKey, Comment = "返回一年中的周数", Example = "")]
        public decimal? WEEKNUM(
            [ParameterDescription("日期时间值")]
            DateTime? datetime,
            [ParameterDescription("可选，返回值类型，默认1")]
            decimal? return_type = 1
        )
        {
            if (datetime == null || return_type == null) return null;
            // return_type minus one is cast to DayOfWeek, so 1 starts weeks on Sunday and 2 on
            // Monday. CalendarWeekRule.FirstDay makes the week holding 1 January week 1. Values
            // outside 1 to 7 are not valid DayOfWeek values, and the calendar throws for them. The
            // current culture's calendar is used.
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(datetime.Value.Date, CalendarWeekRule.FirstDay, (DayOfWeek)(return_type.Value - decimal.One));
        }

        #endregion

        #region Logical

        /// <summary>
        /// 返回逻辑值 true
        /// </summary>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "返回逻辑值 true", Example = "TRUE() -> true", Hidden = true)]
        public bool TRUE()
        {
            // This is hidden from listings, and its counterpart FALSE works the same way. Both
            // return constants.
            return true;
        }

        /// <summary>
        /// 返回逻辑值 false
        /// </summary>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "返回逻辑值 false", Example = "FALSE() -> false", Hidden = true)]
        public bool FALSE()
        {
            return false;
        }

        /// <summary>
        /// 对参数的逻辑值求反
        /// </summary>
        /// <param name="logical">计算结果为true或false的值或表达式</param>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "对参数的逻辑值求反", Example = "NOT(TRUE()) -> false", Hidden = true)]
        public bool? NOT(
            [ParameterDescription("计算结果为true或false的值或表达式")]
            bool? logical)
        {
            // A null input propagates as null instead of counting as false.
            if (logical == null) return null;
            return !logical.Value;
        }

        /// <summary>
        /// 检查是否所有参数均为true，如果所有参数值均为true，则返回true；如果一个或多个参数为false，则返回false
        /// </summary>
        /// <param name="logical">计算结果为true或false的值或表达式，可传入多个参数</param>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "检查是否所有参数均为true，如果所有参数值均为true，则返回true；如果一个或多个参数为false，则返回false", Example = "AND(1 == 1, 2 == 2) -> true")]
        public bool? AND(
            [ParameterDescription("计算结果为true或false的值或表达式，可传入多个参数")]
            params bool?[] logical)
        {
            // An empty argument list gives null rather than true.
            if (logical == null || logical.Length == 0) return null;
            // A null argument counts as false, so AND(true, null) is false.
            return logical.All(x => x != null && x.Value);
        }

        /// <summary>
        /// 如果任一参数值为true，则返回true；只有当所有参数值均为false时才返回false
        /// </summary>
        /// <param name="logical">计算结果为true或false的值或表达式，可传入多个参数</param>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "如果任一参数值为true，则返回true；只有当所有参数值均为false时才返回false", Example = "OR(1 == 1, 1 == 2) -> true")]
        public bool? OR(
            [ParameterDescription("计算结果为true或false的值或表达式，可传入多个参数")]
            params bool?[] logical)
        {
            if (logical == null || logical.Length == 0) return null;
            // A null argument counts as false, so OR(null, null) is false, not null.
            return logical.Any(x => x != null && x.Value);
        }

        /// <summary>
        /// 返回所有参数的异或逻辑值当参数的逻辑值中奇数个为true时，函数返回true；当参数的逻辑值中偶数个为true时，函数返回false
        /// </summary>
        /// <param name="logical">计算结果为true或false的值或表达式，可传入多个参数</param>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "返回所有参数的异或逻辑值当参数的逻辑值中奇数个为true时，函数返回true；当参数的逻辑值中偶数个为true时，函数返回false", Example = "XOR(true, false) -> true")]
        public bool? XOR(
            [ParameterDescription("计算结果为true或false的值或表达式，可传入多个参数")]
            params bool?[] logical)
        {
            if (logical == null || logical.Length == 0) return null;
            // Only true values are counted, and nulls are ignored. XOR(true, true, true) counts 3,
            // which is odd, so the result is true.
            return logical.Count(x => x != null && x.Value) % 2 != 0;
        }

        /// <summary>
        /// 当逻辑表达式的值为true时返回一个值，当其为false时返回另一个值
        /// </summary>
        /// <typeparam name="TValue">类型</typeparam>
        /// <param name="logical_test">计算结果为true或false的任何值或表达式</param>
        /// <param name="value_if_true">当“逻辑表达式”为true时的返回值</param>
        /// <param name="value_if_false">当“逻辑表达式”为false时的返回值</param>
        /// <returns></returns>
        [FunctionDescription(LogicalFunctionTypeKey, Comment = "当逻辑表达式的值为true时返回一个值，当其为false时返回另一个值", Example = "成绩 == 80 -> IF(成绩 > 60, \"及格\", \"不及格\") -> \"及格\"")]
        public TValue? IF<TValue>(
            [ParameterDescription("计算结果为true或false的任何值或表达式")]
            bool? logical_test,
            [ParameterDescription("当“逻辑表达式”为true时的返回值")]
            TValue value_if_true,
            [ParameterDescription("当“逻辑表达式”为false时的返回值")]
            TValue value_if_false)
        {
            // Both branch values have already been evaluated as arguments before the call. A null
            // test returns default of TValue, which is null for reference and nullable types and
            // the zero value otherwise.
            if (logical_test == null) return default;
            return !logical_test.Value ? value_if_false : value_if_true;
        }

        #endregion

        #region Math

        /// <summary>
        /// 返回数值的绝对值
        /// </summary>
        /// <param name="number">要返回其绝对值的数值</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回数值的绝对值", Example = "ABS(-123) -> 123")]
        public decimal? ABS(
            [ParameterDescription("要返回其绝对值的数值")]
            decimal? number)
        {
            // A null number gives null.
            if (number == null) return null;
            return Math.Abs(number.Value);
        }

        /// <summary>
        /// 返回0和1之间的一个随机实数
        /// </summary>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回0和1之间的一个随机实数", Example = "RAND() -> 0.123")]
        public decimal RAND()
        {
            // Next returns 0 to 999,999,999, so after dividing by one billion the result has at
            // most nine decimal places and is always below 1. A new Random is created on every
            // call.
            return (decimal)new Random().Next(0, 1000000000) / 1000000000;
        }

        /// <summary>
        /// 返回位于两个指定数之间的一个随机整数
        /// </summary>
        /// <param name="bottom">返回的最小整数</param>
        /// <param name="top">返回的最大整数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回位于两个指定数之间的一个随机整数", Example = "RANDBETWEEN(1, 100) -> 50")]
        public decimal? RANDBETWEEN(
            [ParameterDescription("返回的最小整数")]
            decimal? bottom,
            [ParameterDescription("返回的最大整数")]
            decimal? top)
        {
            if (bottom == null || top == null) return null;
            // Both bounds are truncated toward zero, so 1.9 becomes 1.
            var bot = decimal.ToInt64(bottom.Value);
            var max = decimal.ToInt64(top.Value);
            // Adding one makes top inclusive. Equal bounds always return that value, and a bottom
            // above top makes NextInt64 throw.
            return new Random().NextInt64(bot, max + 1);
        }

        /// <summary>
        /// 将数值的指定位数以下进行四舍五入
        /// </summary>
        /// <param name="number">要舍入的数值</param>
        /// <param name="num_digits">舍入位数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "将数值的指定位数以下进行四舍五入", Example = "ROUND(123.456, 2) -> 123.46")]
        public decimal? ROUND(
            [ParameterDescription("要舍入的数值")]
            decimal? number,
            [ParameterDescription("舍入位数")]
            decimal? num_digits)
        {
            if (number == null || num_digits == null) return null;
            // Midpoints round away from zero, so 2.5 gives 3, -2.5 gives -3, and ROUND(123.455, 2)
            // gives 123.46.
            return Round(number.Value, num_digits.Value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 向绝对值增大的方向舍入数字
        /// </summary>
        /// <param name="number">要舍入的数值</param>
        /// <param name="num_digits">舍入位数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "向绝对值增大的方向舍入数字", Example = "ROUNDUP(123.456, 2) -> 123.46")]
        public decimal? ROUNDUP(
            [ParameterDescription("要舍入的数值")]
            decimal? number,
            [ParameterDescription("舍入位数")]
            decimal? num_digits)
        {
            if (number == null || num_digits == null) return null;
            // The .NET directed modes round any discarded digits, not only midpoints, so choosing
            // the infinity on the number's own side moves away from zero. ROUNDUP(123.451, 2)
            // gives 123.46 and ROUNDUP(-1.231, 2) gives -1.24.
            var amount = number.Value >= 0 ? MidpointRounding.ToPositiveInfinity : MidpointRounding.ToNegativeInfinity;
            return Round(number.Value, num_digits.Value, amount);
        }

        /// <summary>
        /// 向绝对值减小的方向舍入数字
        /// </summary>
        /// <param name="number">要舍入的数值</param>
        /// <param name="num_digits">舍入位数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "向绝对值减小的方向舍入数字", Example = "ROUNDDOWN(123.456, 2) -> 123.45")]
        public decimal? ROUNDDOWN(
            [ParameterDescription("要舍入的数值")]
            decimal? number,
            [ParameterDescription("舍入位数")]
            decimal? num_digits)
        {
            if (number == null || num_digits == null) return null;
            // Choosing the infinity opposite the sign moves toward zero. ROUNDDOWN(123.459, 2)
            // gives 123.45 and ROUNDDOWN(-1.239, 2) gives -1.23.
            var amount = number.Value >= 0 ? MidpointRounding.ToNegativeInfinity : MidpointRounding.ToPositiveInfinity;
            return Round(number.Value, num_digits.Value, amount);
        }

        /// <summary>
        /// 将数值的指定位数以下舍弃
        /// </summary>
        /// <param name="number">要舍入的数值</param>
        /// <param name="num_digits">可选，舍入位数，默认为0</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "将数值的指定位数以下舍弃", Example = "TRUNC(123.456) -> 123")]
        public decimal? TRUNC(
            [ParameterDescription("要舍入的数值")]
            decimal? number,
            [ParameterDescription("可选，舍入位数，默认为0")]
            decimal? num_digits = 0)
        {
            // Negative digits give null here, while the rounding functions pass them on to
            // Math.Round.
            if (number == null || num_digits == null || num_digits < decimal.Zero) return null;
            if (num_digits.Value == decimal.Zero) return decimal.Truncate(number.Value);
            // The digit count is truncated to an int and 10^n is built as a double, then cast.
            // TRUNC(123.456, 2) uses 100: 12345.6 truncates to 12345, and dividing by 100 gives
            // 123.45. A product too large for decimal throws OverflowException.
            var magnitude = (decimal)Math.Pow(10d, (int)num_digits.Value);
            return Math.Truncate(number.Value * magnitude) / magnitude;
        }

        /// <summary>
        /// 求参数的和，对文本或空值忽略不计
        /// </summary>
        /// <param name="number">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "求参数的和，对文本或空值忽略不计", Example = "SUM(1, 2, 3, 4) -> 10")]
        public decimal? SUM(
            [ParameterDescription("参数")]
            params decimal?[] number)
        {
            if (number == null) return null;
            // Nulls are skipped, and an empty or all-null list gives null rather than 0. AVERAGE
            // relies on this null.
            var items = number.Where(x => x != null);
            if (items.Count() <= 0) return null;
            return items.Sum();
        }

        /// <summary>
        /// 求一组数据中数值的个数，文本和空值忽略不计
        /// </summary>
        /// <param name="value">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "求一组数据中数值的个数，文本和空值忽略不计", Example = "COUNT(1, 2, 3, 4) -> 4")]
        public decimal COUNT(
            [ParameterDescription("参数")]
            params decimal?[] value)
        {
            if (value == null) return decimal.Zero;
            // A null array counts as zero. Only non-null numbers are counted, and no null is ever
            // returned.
            return value.Count(x => x != null);
        }

        /// <summary>
        /// 求一组数据中数值的个数，包括任意类型的数据，空值忽略不计
        /// </summary>
        /// <param name="value">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "求一组数据中数值的个数，包括任意类型的数据，空值忽略不计", Example = "COUNTA(1, 2, 3, 4) -> 4")]
        public decimal COUNTA(
            [ParameterDescription("参数")]
            params object[] value)
        {
            if (value == null) return decimal.Zero;
            // Any non-null object counts, including an empty string or false.
            return value.Count(x => x != null);
        }

        /// <summary>
        /// 返回其参数的平均值，对文本或空值忽略不计
        /// </summary>
        /// <param name="number">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回其参数的平均值，对文本或空值忽略不计", Example = "AVERAGE(1, 2, 3, 4) -> 2.5")]
        public decimal? AVERAGE(
            [ParameterDescription("参数")]
            params decimal?[] number)
        {
            if (number == null) return null;
            var sum = SUM(number);
            if (sum == null) return null;
            // SUM returns null when every value is null, so the divisor below is always at least
            // 1. For example, (1, null, 3) gives 4/2=2.
            // Only non-null values are counted, which matches the values that SUM added.
            decimal count = COUNT(number);
            return sum.Value / count;
        }

        /// <summary>
        /// 返回参数列表中的最大值
        /// </summary>
        /// <param name="number">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回参数列表中的最大值", Example = "MAX(1, 2, 3, 4) -> 4")]
        public decimal? MAX(
            [ParameterDescription("参数")]
            params decimal?[] number)
        {
            if (number == null) return null;
            // LINQ Max over nullable decimals skips nulls and returns null when none remain. MIN
            // below behaves the same way.
            return number.Max();
        }

        /// <summary>
        /// 返回参数列表中的最小值
        /// </summary>
        /// <param name="number">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回参数列表中的最小值", Example = "MIN(1, 2, 3, 4) -> 1")]
        public decimal? MIN(
            [ParameterDescription("参数")]
            params decimal?[] number)
        {
            if (number == null) return null;
            return number.Min();
        }

        /// <summary>
        /// 返回给定数值集合的中值
        /// </summary>
        /// <param name="number">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回给定数值集合的中值", Example = "MEDIAN(1, 2, 3, 4) -> 2.5")]
        public decimal? MEDIAN(
            [ParameterDescription("参数")]
            params decimal?[] number)
        {
            // This is the divisor used to average the two middle values.
            const int take = 2;
            if (number == null) return null;
            // Nulls are removed before sorting ascending, so they never take a middle position.
            var items = number.Where(x => x != null).OrderBy(x => x).ToArray();
            if (items.Length == 0) return null;
            // For an even count, the two middle values are averaged. For (1, 2, 3, 4),
            // items[1]+items[2]=5, then 5/2=2.5.
            if (items.Length % 2 == 0)
            {
                decimal? sum = items[items.Length / 2 - 1] + items[items.Length / 2];
                if (sum == null) return null;
                return sum.Value / take;
            }
            // For an odd count, the exact middle is returned. Five items give index 2.
            return items[items.Length / 2];
        }

        /// <summary>
        /// 返回给定数值集合的极差
        /// </summary>
        /// <param name="number">参数</param>
        /// <returns></returns>
        [FunctionDescription(MathFunctionTypeKey, Comment = "返回给定数值集合的极差", Example = "RANGE(1, 2, 3, 4) -> 3")]
        public decimal? RANGE(
            [ParameterDescription("参数")]
            params decimal?[] number)
        {
            if (number == null) return null;
            // After sorting, the last item is the maximum and the first is the minimum. A single
            // value gives a range of 0.
            var items = number.Where(x => x != null).OrderBy(x => x).ToArray();
            if (items.Length == 0) return null;
            return items[items.Length - 1] - items[0];
        }

        /// <summary>
        /// The digit count is truncated to int. Math.Round on decimal accepts only 0 to 28 digits
        /// and throws otherwise, so ROUND(1234, -2) throws instead of rounding to hundreds.
        /// </summary>
        private decimal Round(decimal value, decimal digits, MidpointRounding mode)
        {
            return Math.Round(value, (int)digits, mode);
        }

        #endregion

        #region Text

        /// <summary>
        /// 检测给定值是否为文本，如果时文本按原样返回，如果不是文本则返回空文本
        /// </summary>
        /// <param name="value">给定值</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "检测给定值是否为文本，如果时文本按原样返回，如果不是文本则返回空文本", Example = "")]
        public string? T(
            [ParameterDescription("给定值")]
            object? value)
        {
            // Null stays null, any non-string value such as a number, date or bool gives an empty
            // string, and a string is returned unchanged.
            if (value == null) return null;
            if (value is not string) return string.Empty;
            return (string)value;
        }

        /// <summary>
        /// 按照指定格式将数字转换为文本
        /// </summary>
        /// <param name="value">要转换为文本的值</param>
        /// <param name="format_text">自定义的数字格式</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "按照指定格式将数字转换为文本", Example = "")]
        public string? TEXT(
            [ParameterDescription("要转换为文本的值")]
            object? value,
            [ParameterDescription("自定义的数字格式")]
            string? format_text = null)
        {
            if (value == null) return null;
            switch (value)
            {
                // Bools give "True" or "False". Decimals and dates use format_text under the
                // current culture, and a null format gives their default form. Strings ignore the
                // format.
                case bool x: return x.ToString();
                case decimal x: return x.ToString(format_text);
                case DateTime x: return x.ToString(format_text);
                case string x: return x;
            }
            // Any other type, such as an array or custom object, is written as JSON text.
            return JsonSerializer.Serialize(value);
        }

        /// <summary>
        /// 将字符串转换为数字
        /// </summary>
        /// <param name="text">要转换为数字的文本</param>
        /// <param name="decimal_separator">可选，小数分割符</param>
        /// <param name="group_separator">可选，数值分割符</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将字符串转换为数字", Example = "")]
        public decimal? NUMBERVALUE(
            [ParameterDescription("要转换为数字的文本")]
            string text,
            [ParameterDescription("可选，小数分割符")]
            string? decimal_separator = null,
            [ParameterDescription("可选，数值分割符")]
            string? group_separator = null)
        {
            // Null or empty text gives null.
            if (text == null || text.Length == 0) return null;
            // Group separators are removed before the decimal separator is mapped. If the mapping
            // ran first, a group separator equal to the culture's decimal sign would strip the
            // mapped sign. For example, "1.234,5" with decimal "," and group "." becomes "12345"
            // and then "1234.5" under a "." culture. An empty separator string makes Replace
            // throw.
            if (group_separator != null) text = text.Replace(group_separator, string.Empty);
            if (decimal_separator != null) text = text.Replace(decimal_separator, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // NumberStyles.Any also accepts culture currency symbols, parentheses, exponents and
            // surrounding whitespace. Text that still fails to parse gives null.
            if (!decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal result)) return null;
            return result;
        }

        /// <summary>
        /// 将数字代码转换为对应的 Unicode 字符
        /// </summary>
        /// <param name="number">需要转换为 Unicode 字符的数字</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将数字代码转换为对应的 Unicode 字符", Example = "")]
        public string? CHAR(
            [ParameterDescription("需要转换为 Unicode 字符的数字")]
            decimal? number)
        {
            // Codes outside 1 to 255 give null. A fractional code is truncated by ToByte, so 65.7
            // is treated as 65.
            const int minimum = 1;
            const int maximum = 255;
            if (number == null) return null;
            if (number < minimum || number > maximum) return null;// Excel 中的 UNICODE 字符是十六进制数字，非 ANSI 字符
            // The byte is decoded as Latin-1, whose codes 1 to 255 are the Unicode characters of
            // the same number.
            var bs = new[] { decimal.ToByte(number.Value) };
            return Encoding.Latin1.GetString(bs);
        }

        /// <summary>
        /// 返回文本字符串第一个字符在本机所用字符集中的数字代码
        /// </summary>
        /// <param name="text">字符串</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "返回文本字符串第一个字符在本机所用字符集中的数字代码", Example = "")]
        public decimal? CODE(
            [ParameterDescription("字符串")]
            string text)
        {
            if (text == null || text.Length == 0) return null;
            // This returns the Latin-1 byte of the first UTF-16 char, the code that CHAR turns
            // back into it; a char beyond Latin-1 gives the code of "?".
            return Encoding.Latin1.GetBytes(text.Substring(0, 1))[0];
        }

        /// <summary>
        /// 返回一个字符串在另一个字符串中出现的起始位置
        /// </summary>
        /// <param name="find_text">查找字符串</param>
        /// <param name="within_text">被查找字符串</param>
        /// <param name="start_num">可选，起始位置，默认为1</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "返回一个字符串在另一个字符串中出现的起始位置", Example = "")]
        public decimal? FIND(
            [ParameterDescription("查找字符串")]
            string find_text,
            [ParameterDescription("被查找字符串")]
            string within_text,
            [ParameterDescription("可选，起始位置，默认为1")]
            decimal? start_num = 1)
        {
            // A missing argument or a start position below 1 gives null.
            if (find_text == null || within_text == null || start_num == null || start_num.Value < decimal.One) return null;
            // This converts the 1-based position to a 0-based index. A start past the end is
            // clamped to the last character, or to 0 in an empty text.
            var start_num_pos = decimal.ToInt32(start_num.Value - decimal.One);
            start_num_pos = start_num_pos > within_text.Length - 1 ? Math.Max(within_text.Length - 1, 0) : start_num_pos;
            // The culture-sensitive IndexOf returns -1 when nothing is found, and adding one turns
            // that into 0. FIND("b", "abc") gives index 1, so 2. An empty find_text matches at the
            // start position.
            return within_text.IndexOf(find_text, start_num_pos) + 1;
        }

        /// <summary>
        /// 将一个字符串追加至另一字符串之后
        /// </summary>
        /// <param name="text">字符串参数</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将一个字符串追加至另一字符串之后", Example = "")]
        public string? CONCATENATE(
            [ParameterDescription("字符串参数")]
            params string[] text)
        {
            // No arguments give null, but arguments that are all null or empty give an empty
            // string.
            if (text == null || text.Length == 0) return null;
            // Null and empty pieces are skipped; whitespace is kept, so CONCATENATE("a"," ","b")
            // gives "a b".
            return string.Concat(text.Where(x => !string.IsNullOrEmpty(x)));
        }

        /// <summary>
        /// 返回从指定字符串开头提取的子串
        /// </summary>
        /// <param name="text">要返回其左侧部分的字符串</param>
        /// <param name="num_chars">要从“字符串”左侧返回的字符数</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "返回从指定字符串开头提取的子串", Example = "")]
        public string? LEFT(
            [ParameterDescription("要返回其左侧部分的字符串")]
            string? text,
            [ParameterDescription("要从“字符串”左侧返回的字符数")]
            decimal? num_chars = 1)
        {
            // Null, empty text or a negative count gives null. A count of 0 gives an empty string.
            if (text == null || num_chars == null || text.Length == 0 || num_chars.Value < decimal.Zero) return null;
            // A count longer than the text returns the whole text. A fractional count is
            // truncated, so LEFT("abc", 2.7) gives "ab".
            var length = num_chars.Value > text.Length ? text.Length : decimal.ToInt32(num_chars.Value);
            return text.Substring(0, length);
        }

        /// <summary>
        /// 返回从指定字符串尾部提取的子串
        /// </summary>
        /// <param name="text">要返回其右侧部分的字符串</param>
        /// <param name="num_chars">要从“字符串”右侧返回的字符数</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "返回从指定字符串尾部提取的子串", Example = "")]
        public string? RIGHT(
            [ParameterDescription("要返回其右侧部分的字符串")]
            string? text,
            [ParameterDescription("要从“字符串”右侧返回的字符数")]
            decimal? num_chars = 1)
        {
            if (text == null || num_chars == null || text.Length == 0 || num_chars.Value < decimal.Zero) return null;
            var length = num_chars.Value > text.Length ? text.Length : decimal.ToInt32(num_chars.Value);
            // The start index is counted back from the end: RIGHT("abcde", 2) starts at 5-2=3 and
            // gives "de".
            var index = text.Length - length;
            return text.Substring(index, length);
        }

        /// <summary>
        /// 返回指定字符串中的子串
        /// </summary>
        /// <param name="text">要从中选取子串的字符串</param>
        /// <param name="start_num">要从“字符串”中开始提取的位置，“字符串”中第一个字符的索引为 1</param>
        /// <param name="num_chars">需要提取的长度</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "返回指定字符串中的子串", Example = "")]
        public string? MID(
            [ParameterDescription("要从中选取子串的字符串")]
            string text,
            [ParameterDescription("要从“字符串”中开始提取的位置，“字符串”中第一个字符的索引为 1")]
            decimal? start_num,
            [ParameterDescription("需要提取的长度")]
            decimal? num_chars)
        {
            // A start below 1, a negative length, or null or empty text gives null. A length of 0
            // gives an empty string.
            if (text == null || start_num == null || num_chars == null || text.Length == 0 || start_num.Value < decimal.One || num_chars.Value < decimal.Zero) return null;
            var start_num_pos = decimal.ToInt32(start_num.Value - decimal.One);
            // A start past the end is clamped to the last character, so MID("abc", 10, 1) gives
            // "c".
            start_num_pos = start_num_pos > text.Length - 1 ? text.Length - 1 : start_num_pos;
            // The length is cut to what remains after the start. MID("abcde", 4, 10) starts at
            // index 3, leaving 2 characters, so it gives "de".
            var length = num_chars.Value > text.Length - start_num_pos ? text.Length - start_num_pos : decimal.ToInt32(num_chars.Value);
            return text.Substring(start_num_pos, length);
        }

        /// <summary>
        /// 将文本字符串的一部分替换为其他文本字符串
        /// </summary>
        /// <param name="old_text">其中一部分将被替换的文本</param>
        /// <param name="start_num">替换的开始位置（起始索引编号为 1）</param>
        /// <param name="num_chars">文本中要替换的字符数</param>
        /// <param name="new_text">要插入到原有文本中的文本</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将文本字符串的一部分替换为其他文本字符串", Example = "")]
        public string? REPLACE(
            [ParameterDescription("其中一部分将被替换的文本")]
            string old_text,
            [ParameterDescription("替换的开始位置（起始索引编号为 1）")]
            decimal? start_num,
            [ParameterDescription("文本中要替换的字符数")]
            decimal? num_chars,
            [ParameterDescription("要插入到原有文本中的文本")]
            string new_text)
        {
            // A num_chars below 1 gives null, so this cannot insert text without replacing at
            // least one character.
            if (old_text == null || start_num == null || num_chars == null || new_text == null || old_text.Length == 0 || start_num.Value < decimal.One || num_chars.Value < decimal.One) return null;
            var start_num_pos = decimal.ToInt32(start_num.Value - decimal.One);
            // A start past the end is clamped to the last character. REPLACE("abc", 10, 1, "X")
            // keeps "ab" and gives "abX".
            start_num_pos = start_num_pos > old_text.Length - 1 ? old_text.Length - 1 : start_num_pos;
            var start = old_text.Substring(0, start_num_pos);
            // end_index is the first character kept after the replaced span. REPLACE("abcdef", 2,
            // 3, "XY") keeps "a", skips "bcd", keeps "ef", and gives "aXYef".
            var end_index = start_num_pos + decimal.ToInt32(num_chars.Value);
            var end = string.Empty;
            // If the replaced span reaches past the end, nothing after it is kept.
            if (old_text.Length > end_index) end = old_text.Substring(end_index, old_text.Length - end_index);
            return start + new_text + end;
        }

        /// <summary>
        /// 将字符串中的部分字符串以新字符串替换
        /// </summary>
        /// <param name="text">字符串</param>
        /// <param name="old_text">旧字符串</param>
        /// <param name="new_text">新字符串</param>
        /// <param name="instance_num">可选，替换第几个匹配</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将字符串中的部分字符串以新字符串替换", Example = "")]
        public string? SUBSTITUTE(
            [ParameterDescription("字符串")]
            string text,
            [ParameterDescription("旧字符串")]
            string old_text,
            [ParameterDescription("新字符串")]
            string new_text,
            [ParameterDescription("可选，替换第几个匹配")]
            decimal? instance_num = default)
        {
            const int minimum_instance_num = 1;
            if (text == null || old_text == null || new_text == null) return null;
            // With no instance number, or one below 1, every occurrence is replaced.
            if (instance_num == null || instance_num < minimum_instance_num) return text.Replace(old_text, new_text);
            int n = 0, i = 0;
            while (i != -1)
            {
                // The search resumes right after the previous match, so matches never overlap. In
                // "aaa", "aa" is found only once.
                i = text.IndexOf(old_text, i);
                if (i != -1)
                {
                    n++;
                    if (n == instance_num)
                    {
                        // Only the chosen occurrence changes. SUBSTITUTE("a-b-c", "-", "+", 2)
                        // finds matches at 1 and 3, and the second gives "a-b+c".
                        return text.Substring(0, i) + new_text + text.Substring(i + old_text.Length);
                    }
                    i += old_text.Length;
                }
            }
            // If there are fewer matches than instance_num, or a fractional instance never equals
            // a count, the text comes back unchanged.
            return text;
        }

        /// <summary>
        /// 返回指定的字符串的长度
        /// </summary>
        /// <param name="text">要返回其长度的字符串</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "返回指定的字符串的长度", Example = "")]
        public decimal? LEN(
            [ParameterDescription("要返回其长度的字符串")]
            string? text)
        {
            if (text == null) return null;
            // The length counts UTF-16 code units, so a character outside the Basic Multilingual
            // Plane counts as 2.
            return text.Length;
        }

        /// <summary>
        /// 将指定字符串中的字母转换为大写
        /// </summary>
        /// <param name="text">要转换为大写的字符串</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将指定字符串中的字母转换为大写", Example = "")]
        public string? UPPER(
            [ParameterDescription("要转换为大写的字符串")]
            string? text)
        {
            if (text == null) return null;
            // Casing follows the current culture's rules. LOWER below does the same.
            return text.ToUpper();
        }

        /// <summary>
        /// 将指定字符串中的字母转换为小写
        /// </summary>
        /// <param name="text">要转换为小写的字符串</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "将指定字符串中的字母转换为小写", Example = "")]
        public string? LOWER(
            [ParameterDescription("要转换为小写的字符串")]
            string? text)
        {
            if (text == null) return null;
            return text.ToLower();
        }

        /// <summary>
        /// 移除文本中的前导、结尾和重复空格
        /// </summary>
        /// <param name="text">要移除空格的文本或对包含要移除空格的文本的单元格引用</param>
        /// <returns></returns>
        [FunctionDescription(TextFunctionTypeKey, Comment = "移除文本中的前导、结尾和重复空格", Example = "")]
        public string? TRIM(
            [ParameterDescription("要移除空格的文本或对包含要移除空格的文本的单元格引用<")]
            string? text)
        {
            if (text == null) return null;
            // Trim strips every kind of leading and trailing whitespace, but the regex collapses
            // only runs of plain spaces inside. "  a   b " gives "a b", while inner tabs stay as
            // they are.
            return Regex.Replace(text.Trim(), " {2,}", " ");
        }

        #endregion
    }
}
