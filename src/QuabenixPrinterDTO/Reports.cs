/*
 * Plain data classes that carry report figures: cash bills, a register diary with start and end
 * amounts, daily turnover lines, per-invoice totals and taxes split into two rate slots. They hold
 * no logic, and the tax classes share the six fields of Taxes through inheritance.
 */
using System;
using System.Collections.Generic;

namespace QuabenixPrinterDTO
{
    public class PrintBill
    {
        public string Number { get; set; }
        public DateTime DateBill { get; set; }
        /// <summary>1 cash from invoices, 2 deposit, 3 withdrawal, 4 return, 5 personal withdrawal, 6 invoice reversal</summary>
        public int BillTypeID { get; set; }
        public decimal Cash { get; set; }
        public string StaffName { get; set; }
    }

    public class BillDiary
    {
        public decimal RegisterAtStart { get; set; }
        public decimal RegisterAtEnd { get; set; }
        /// <summary>
        /// Starts as an empty list, so lines can be added without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<BillDiaryLine> Bills { get; set; } = new List<BillDiaryLine>();
    }

    public class BillDiaryLine
    {
        public int BillType { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        public decimal Total { get; set; }
    }

    public class TurnOverForDay
    {
        public DateTime Date { get; set; }
        public List<TurnOverLine> Turnover { get; set; } = new List<TurnOverLine>();
    }

    public class TurnOverLine
    {
        public bool IsService { get; set; }
        public decimal Quantity { get; set; }
        public decimal Sum { get; set; }
    }

    public class PosInvSummary
    {
        public int ClientInvoiceID { get; set; }
        public decimal Discount { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// Each rate slot pairs a rate with its base and tax sum; the example invoice fills slot 1 with
    /// 22, 3.20 and 0.70.
    /// </summary>
    public class Taxes
    {
        public decimal DDV1 { get; set; }
        public decimal DDV2 { get; set; }
        public decimal Base1 { get; set; }
        public decimal Base2 { get; set; }
        public decimal Ddv1Sum { get; set; }
        public decimal Ddv2Sum { get; set; }
    }

    public class TaxSummary : Taxes
    {
    }

    /// <summary>
    /// Adds Month and Year to the six tax fields.
    /// </summary>
    public class TaxesMonthSummray : Taxes
    {
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
