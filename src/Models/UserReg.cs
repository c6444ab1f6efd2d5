/*
 * Entity for a registered user, keyed by Username, with the login counters: FailedLoginAttempts
 * and the nullable time of the last failed try.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace priviNo.Models
{
    public class UserReg
    {
        [Key]
        public string Username { get; set; }
        public string Passwords { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public DateTime DOB { get; set; }
        public string Address { get; set; }
        public int FailedLoginAttempts { get; set; }
        public DateTime? LastFailedLogin { get; set; }
    }
}
