/*
 * Entity shapes for the Accounts table and its archive table. DeletedAccounts repeats every
 * Accounts column and adds its own DeletedAccountId key, keeping the original AccountId as a plain
 * column so an archived row still records which account it came from.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace priviNo.Models
{
    public class Accounts
    {
        [Key]
        public int AccountId { get; set; }
        public string AccountNumber { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Addres { get; set; }
        public string City { get; set; }
        public string States { get; set; }
        public string Country { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    // An Accounts row archived by the database when the account is deleted.
    public class DeletedAccounts
    {
        /// <summary>
        /// The archive's own key; the tests find it by email because its value is new and unrelated
        /// to the AccountId.
        /// </summary>
        [Key]
        public int DeletedAccountId { get; set; }
        public int AccountId { get; set; }
        public string AccountNumber { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Addres { get; set; }
        public string City { get; set; }
        public string States { get; set; }
        public string Country { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
