/*
 * Plain data that a caller fills and hands to the printer: a sales invoice with its items, tax
 * sums and optional client. Three invoice kinds add a buyer firm, a worker's meal credit with
 * reservations, or club points. Item kinds add a unit or a unit price, and a return mirrors the
 * invoice with negative amounts. The classes hold no logic; the receipt tests pin down how each
 * field shows on paper.
 */
using System;
using System.Collections.Generic;

namespace QuabenixPrinterDTO
{
    public class PrintInvoice
    {
        public string Number { get; set; }
        public DateTime InvDate { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so the tests' collection initializers add to
        /// it.
        /// </summary>
        public List<PrintInvoiceItem> Items { get; set; } = new List<PrintInvoiceItem>();
        /// <summary>
        /// When false, the tests expect the no-VAT statement instead of the tax table, and item
        /// prices without tax.
        /// </summary>
        public bool Taxed { get; set; }
        public decimal PopByProduct { get; set; }
        public decimal TotalPopOnInvoice { get; set; }
        public decimal Total { get; set; }
        public Taxes Taxes { get; set; }
        public string PaymentTypeName { get; set; }
        public string StaffName { get; set; }
        public string Comment { get; set; }
        public InvoiceClient Client { get; set; }
    }

    public class InvoiceClient
    {
        /// <summary>1 is the generic client, not printed</summary>
        public int ClientID { get; set; }
        public bool IsFirm { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string PostNum { get; set; }
        public string PostName { get; set; }
        public string TaxNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>
    /// The tests expect the three firm lines centered after the client block: a 12-character line
    /// on 42 columns gets (42 - 12) / 2 = 15 leading spaces.
    /// </summary>
    public class PrintB2BInvoice : PrintInvoice
    {
        public string FirmName { get; set; }
        public string FirmAddress { get; set; }
        public string FirmVatNumber { get; set; }
    }

    /// <summary>
    /// Invoice of a worker's meal with credit and reservations
    /// </summary>
    public class QuabenixInvoice : PrintInvoice
    {
        public int ClientID { get; set; }
        public string Heading { get; set; }
        public string ClientName { get; set; }
        public string CardNumber { get; set; }
        /// <summary>
        /// With IsNoCredit, the tests expect MealValueCurrentMonth under a cash meals line instead
        /// of the credit left after the sale.
        /// </summary>
        public bool IsNoCredit { get; set; }
        public int MealQunatityCurrentMonth { get; set; }
        public decimal MealValueCurrentMonth { get; set; }
        public decimal CreditBefor { get; set; }
        public decimal CreditAfter { get; set; }
        public QuabenixReservation CompletedReservation { get; set; }
        public QuabenixReservation AddedReservation { get; set; }
    }

    public class QuabenixReservation
    {
        public int Id { get; set; }
        public DateTime ForDay { get; set; }
        public string SelectedTime { get; set; }
        public int SelectedMeal { get; set; }
        /// <summary>
        /// The graphic receipt is expected to show MealStr, while the line receipt shows a text
        /// chosen by SelectedMeal.
        /// </summary>
        public string MealStr { get; set; }
    }

    /// <summary>
    /// Invoice with the bonus points of a club member
    /// </summary>
    public class DaltatiaInvoice : PrintInvoice
    {
        public DaltatiaBonuses Bonuses { get; set; }
    }

    public class DaltatiaBonuses
    {
        public int ClientID { get; set; }
        public string Heading { get; set; }
        public string ClientName { get; set; }
        public decimal PointsBefore { get; set; }
        public decimal PointsAfter { get; set; }
        /// <summary>
        /// Each entry is expected on its own receipt line.
        /// </summary>
        public List<string> BonusLines { get; set; } = new List<string>();
    }

    /// <summary>
    /// On a taxed invoice the receipt shows PriceSum with tax added: 3.20 at 22 % is expected as
    /// 3,90.
    /// </summary>
    public class PrintInvoiceItem
    {
        public string ProductNumber { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>Price of the quantity without tax</summary>
        public decimal PriceSum { get; set; }
        /// <summary>Tax rate in percent</summary>
        public decimal Ddv { get; set; }
    }

    public class QuabenixInvoiceItem : PrintInvoiceItem
    {
        public string Unit { get; set; }
        public decimal Price { get; set; }
    }

    public class Pos2InvoiceItem : PrintInvoiceItem
    {
        /// <summary>
        /// A null Unit is expected to print as kos, as in 10 kos.
        /// </summary>
        public string Unit { get; set; }
    }

    /// <summary>
    /// Used with negative Quantity, PriceSum and Total; the graphic receipt is expected to print
    /// such amounts with a trailing minus, as 3,29-.
    /// </summary>
    public class PrintInvoiceReturn
    {
        public string Number { get; set; }
        public string SourceNumber { get; set; }
        public DateTime InvReturnDate { get; set; }
        public List<PrintInvoiceItem> Items { get; set; } = new List<PrintInvoiceItem>();
        public bool Taxed { get; set; }
        public decimal Total { get; set; }
        public Taxes Taxes { get; set; }
        public string PaymentTypeName { get; set; }
        public string StaffName { get; set; }
        public string Comment { get; set; }
    }

    public class Pos2InvoiceReturnItem : PrintInvoiceItem
    {
        public string Unit { get; set; }
    }
}
