/*
 * Entity classes for the three investment applications. They carry no [Key] attribute, so EF
 * Core's convention takes the property named Id as the key. CreatedAt starts as the construction
 * time, so a newly bound record gets a timestamp unless a value is posted or loaded over it.
 */
using System;

namespace priviNo.Models
{
    public class MutualFundInvestments
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string FundName { get; set; }
        public decimal AmountInvested { get; set; }
        public decimal ExpectedReturn { get; set; }
        public string RiskLevel { get; set; }
        /// <summary>
        /// DateTime.Now is the server's local time, not UTC.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        /// <summary>
        /// Lowercase, unlike the Status of the loan classes; forms must post it under this exact
        /// name, as the admin tests do with status=Active.
        /// </summary>
        public string status { get; set; }
    }

    public class StockInvestments
    {
        public int Id { get; set; }
        public string StockName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public decimal AmountInvested { get; set; }
        public int Shares { get; set; }
        public decimal ExpectedReturn { get; set; }
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public string status { get; set; }
    }

    public class BondInvestments
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string BondName { get; set; }
        public decimal AmountInvested { get; set; }
        public decimal InterestRate { get; set; }
        public int MaturityYears { get; set; }
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public string status { get; set; }
    }
}
