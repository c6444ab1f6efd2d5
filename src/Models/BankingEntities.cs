/*
 * Groups the site's tables into several EF Core contexts that share one base class, so each
 * context builds its connection from the same configured string. The static ConnectionString is
 * also read directly by the ADO.NET retirement plan code, so both access paths reach the same
 * database.
 */
using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace priviNo.Models
{
    // The site's data contexts: one PostgreSQL database, named by the "Banking" connection string of Web.config.
    public abstract class BankingContext : DbContext
    {
        /// <summary>
        /// Read from configuration on every access and not cached; a missing "Banking" entry gives
        /// a null settings object, so this line throws NullReferenceException.
        /// </summary>
        public static string ConnectionString => ConfigurationManager.ConnectionStrings["Banking"].ConnectionString;

        /// <summary>
        /// No constructor here takes options, so this override is the only place the Npgsql
        /// provider and connection are chosen.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql(ConnectionString);
        }
    }

    public class Tordaria_Project_Mivivio_BankingEntities : BankingContext
    {
        public DbSet<UserReg> UserReg { get; set; }
    }

    public class Tordaria_Project_Mivivio_BankingEntities1 : BankingContext
    {
        public DbSet<HomeLoan> HomeLoan { get; set; }
    }

    /// <summary>
    /// Accounts and its archive sit in one context, so one instance can query both tables.
    /// </summary>
    public class Tordaria_Project_Mivivio_BankingEntities3 : BankingContext
    {
        public DbSet<Accounts> Accounts { get; set; }
        public DbSet<DeletedAccounts> DeletedAccounts { get; set; }
    }

    public class Tordaria_Project_Mivivio_BankingEntities10 : BankingContext
    {
        public DbSet<CarLoan> CarLoan { get; set; }
        public DbSet<EducationLoan> EducationLoan { get; set; }
        public DbSet<PersonalLoan> PersonalLoan { get; set; }
        public DbSet<BusinessLoan> BusinessLoan { get; set; }
    }

    public class Tordaria_Project_Mivivio_BankingEntities12 : BankingContext
    {
        public DbSet<MutualFundInvestments> MutualFundInvestments { get; set; }
        public DbSet<StockInvestments> StockInvestments { get; set; }
        public DbSet<BondInvestments> BondInvestments { get; set; }
    }
}
