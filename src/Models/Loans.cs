/*
 * Entity classes for the five loan applications. HomeLoan has its own field set: Application_id,
 * Full_Name, amount and term, with no interest rate or start date. The other four share LoanID,
 * BorrowerName, LoanAmount, InterestRate, LoanTerm, MonthlyPayment, StartDate, Email, Phone and
 * Status, and each adds fields of its own kind, such as vehicle details or a business name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace priviNo.Models
{
    public class HomeLoan
    {
        /// <summary>
        /// [Key] is required because Application_id matches neither Id nor HomeLoanId, the names EF
        /// Core's key convention looks for.
        /// </summary>
        [Key]
        public int Application_id { get; set; }
        public string Full_Name { get; set; }
        public string Email { get; set; }
        public string Phone_number { get; set; }
        /// <summary>
        /// Spelled as it stands; posted forms and EF's column mapping both use this property name,
        /// so renaming it breaks binding and the table mapping together.
        /// </summary>
        public decimal laon_amount { get; set; }
        public int loan_term { get; set; }
        public string additional_info { get; set; }
        /// <summary>
        /// Free text; the admin edit in the tests sets it to Approved.
        /// </summary>
        public string Status { get; set; }
    }

    public class CarLoan
    {
        /// <summary>
        /// LoanID also misses the CarLoanId convention, so [Key] is needed here and on the other
        /// three loan classes.
        /// </summary>
        [Key]
        public int LoanID { get; set; }
        public string BorrowerName { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal InterestRate { get; set; }
        public int LoanTerm { get; set; }
        /// <summary>
        /// Stored as submitted; nothing here derives it from amount, rate and term. For example,
        /// the test car form posts 20000 at 6.5 over 60 with a payment of 390.
        /// </summary>
        public decimal MonthlyPayment { get; set; }
        public DateTime StartDate { get; set; }
        public string VehicleMake { get; set; }
        public string VehicleModel { get; set; }
        public int VehicleYear { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Status { get; set; }
    }

    public class EducationLoan
    {
        [Key]
        public int LoanID { get; set; }
        public string BorrowerName { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal InterestRate { get; set; }
        public int LoanTerm { get; set; }
        public decimal MonthlyPayment { get; set; }
        public DateTime StartDate { get; set; }
        public string InstitutionName { get; set; }
        public string DegreeProgram { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Status { get; set; }
    }

    public class PersonalLoan
    {
        [Key]
        public int LoanID { get; set; }
        public string BorrowerName { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal InterestRate { get; set; }
        public int LoanTerm { get; set; }
        public decimal MonthlyPayment { get; set; }
        public DateTime StartDate { get; set; }
        public string Purpose { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Status { get; set; }
    }

    public class BusinessLoan
    {
        [Key]
        public int LoanID { get; set; }
        public string BorrowerName { get; set; }
        public string BusinessName { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal InterestRate { get; set; }
        public int LoanTerm { get; set; }
        public decimal MonthlyPayment { get; set; }
        public DateTime StartDate { get; set; }
        public string Purpose { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Status { get; set; }
    }
}
