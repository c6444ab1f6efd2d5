/*
 * Tests of the public pages: the plan link pages, sign-up and login with its failed-try lockout,
 * and each loan, investment and retirement application with its status check. The form constants
 * are also used by the admin tests through using static, and Fields turns them into name and value
 * pairs for Site.Post. Each test builds a new Site and unique names, so no test depends on
 * another's data.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace priviNo.Tests
{
    public class PublicPagesTests
    {
        /// <summary>
        /// Field names must match the model properties exactly, including laon_amount, or the
        /// values will not bind.
        /// </summary>
        public const string HomeForm = "Full_Name=Ann Home&Email=home@test.example&Phone_number=5550101&laon_amount=250000&loan_term=30&additional_info=First home";
        public const string CarForm = "BorrowerName=Ann Car&LoanAmount=20000&InterestRate=6.5&LoanTerm=60&MonthlyPayment=390&StartDate=2026-12-01&VehicleMake=Volvo&VehicleModel=V60&VehicleYear=2024&Email=car@test.example&Phone=5550102";
        public const string EducationForm = "BorrowerName=Ann Study&LoanAmount=15000&InterestRate=4.5&LoanTerm=48&MonthlyPayment=340&StartDate=2026-09-01&InstitutionName=City College&DegreeProgram=History&Email=edu@test.example&Phone=5550103";
        public const string PersonalForm = "BorrowerName=Ann Own&LoanAmount=5000&InterestRate=9.5&LoanTerm=24&MonthlyPayment=230&StartDate=2026-12-15&Purpose=Kitchen&Email=own@test.example&Phone=5550104";
        public const string BusinessForm = "BorrowerName=Ann Trade&BusinessName=Ann Bakery&LoanAmount=80000&InterestRate=7.5&LoanTerm=84&MonthlyPayment=1230&StartDate=2027-01-01&Purpose=Ovens&Email=trade@test.example&Phone=5550105";
        public const string MutualFundForm = "FirstName=Ann&LastName=Fund&Email=fund@test.example&Phone=5550106&FundName=World Index&AmountInvested=3000&ExpectedReturn=6&RiskLevel=Medium";
        public const string StockForm = "StockName=ACME&FirstName=Ann&LastName=Stock&Email=stock@test.example&Phone=5550107&AmountInvested=1200&Shares=40&ExpectedReturn=8";
        public const string BondForm = "FirstName=Ann&LastName=Bond&Email=bond@test.example&Phone=5550108&BondName=City 2035&AmountInvested=2500&InterestRate=3.75&MaturityYears=10";
        public const string BasicForm = "Email=basic@test.example";
        public const string EnhanceForm = "Email=enhance@test.example";
        public const string PremiumForm = "Email=premium@test.example";

        /// <summary>
        /// Splits on &amp; and then on =, so no value may contain either character;
        /// "Email=a@b&amp;Phone=1" gives (Email, a@b) and (Phone, 1). Values stay strings, and the
        /// site does any number conversion.
        /// </summary>
        public static (string, object)[] Fields(string form) =>
            form.Split('&').Select(f => f.Split('=')).Select(f => (f[0], (object)f[1])).ToArray();

        /// <summary>
        /// The email defaults to the username at test.example, which the mail lookups in other
        /// tests rely on.
        /// </summary>
        public static string SignUp(Site site, string username, string password = "secret1", string email = null) =>
            site.Post("/Home/Signup", ("Username", username), ("Passwords", password), ("Email", email ?? username + "@test.example"),
                ("Mobile", "5550100"), ("DOB", "1990-04-01"), ("Address", "1 Main Street"));

        static string LogIn(Site site, string username, string password) =>
            site.Post("/UserLogin/ULogin", ("Username", username), ("Passwords", password), ("C1", "true"));

        [Fact]
        public void PlanPagesLinkToTheApplications()
        {
            var site = new Site();
            var plans = site.Get("/Home/ViewPlans");
            foreach (var link in new[] { "/HomeLoan/Index", "/Loans/Carloan", "/Loans/EducationLoan", "/Loans/PersonalLoan", "/Loans/BuissnessLoan",
                                         "/Investment/MutualFund", "/Investment/StockInvestments", "/Investment/BondInvestments" })
                Assert.Contains("href=\"" + link + "\"", plans);
            var retirement = site.Get("/Home/RetirnmentPlan");
            foreach (var link in new[] { "BasicPlan", "EnhancePlan", "PremiumPlan" })
                Assert.Contains("href=\"/RetirnmentPlan/" + link + "\"", retirement);
        }

        [Fact]
        public void SignUpThenLogInReachesTheMemberPages()
        {
            var site = new Site();
            var username = Site.Unique("ann");
            // CheckUsername answers true while the name is free and false once it is taken.
            Assert.Contains("true", site.Post("/Home/CheckUsername", ("username", username)));
            SignUp(site, username);
            // After sign-up the site lands on the login page with ContentPage as the return URL;
            // the comparison ignores case because %2f may come back as %2F.
            Assert.StartsWith("/UserLogin/ULogin?ReturnUrl=%2fHome%2fContentPage", site.Url, System.StringComparison.OrdinalIgnoreCase);
            Assert.Contains("false", site.Post("/Home/CheckUsername", ("username", username)));

            Assert.Contains("Welcome " + username, LogIn(site, username, "secret1"));
            Assert.Contains("<h2>User area</h2>", site.Get("/Home/UserLogin"));
            // Once logged in, the user and admin pages answer both GET and POST.
            Assert.Contains("<h2>User area</h2>", site.Post("/Home/UserLogin", ("Id", 1)));
            Assert.Contains("/AllDetails/AllViews", site.Get("/Home/AdminLogin"));
            Assert.Contains("<h2>Admin area</h2>", site.Post("/Home/AdminLogin", ("Id", 1)));
        }

        [Fact]
        public void TakenUsernameIsRefused()
        {
            var site = new Site();
            var username = Site.Unique("bob");
            SignUp(site, username, email: "first-" + username + "@test.example");
            var html = SignUp(site, username, email: "second-" + username + "@test.example");
            Assert.Contains("This username is already taken Please Enter Another Username.", html);
            Assert.EndsWith("/Home/Signup", site.Url);
            // The first sign-up's email is still stored, so the second sign-up did not overwrite
            // the row.
            Assert.Equal("first-" + username + "@test.example", Site.Sql("SELECT \"Email\" FROM \"UserReg\" WHERE \"Username\" = $1", username));
        }

        [Fact]
        public void ThreeFailedLoginsBlockTheAccount()
        {
            var site = new Site();
            var username = Site.Unique("cat");
            var email = username + "@test.example";
            SignUp(site, username, "right1");

            for (int i = 1; i <= 3; i++)
            {
                Assert.Contains("Invalid Username/Password", LogIn(site, username, "wrong"));
                // Each failed try mails one notification, so the count runs 1, 2, 3 across the
                // loop.
                Assert.Equal(i, Site.Mails(email).Count(m => m.Contains("Subject: Login Attempt Notification")));
            }
            // After three failures, a fourth try is refused even with the right password.
            var html = LogIn(site, username, "right1");
            Assert.Contains("Your account is temporarily blocked due to multiple failed login attempts.", html);
            Assert.DoesNotContain("Welcome", html);
            Assert.Contains("Subject: Account Blocked Notification", Site.Mails(email).Last());
            site.Get("/Home/ContentPage");
            // A blocked login gets no session, so ContentPage redirects to the login page.
            Assert.StartsWith("/UserLogin/ULogin", site.Url);
        }

        [Fact]
        public void ABlockThatRanOutCountsFailedTriesAnew()
        {
            var site = new Site();
            var username = Site.Unique("fay");
            SignUp(site, username, "right1");
            // Sets up a block whose last failure was 25 hours ago. A wrong try then gets the
            // ordinary error, and the right password logs in, so the old block no longer holds.
            Site.Sql("UPDATE \"UserReg\" SET \"FailedLoginAttempts\" = 3, \"LastFailedLogin\" = now() - interval '25 hours' WHERE \"Username\" = $1", username);
            Assert.Contains("Invalid Username/Password", LogIn(site, username, "wrong"));
            Assert.Contains("Welcome " + username, LogIn(site, username, "right1"));
        }

        [Fact]
        public async Task LoginsAtTheSameTimeAreAllAnswered()
        {
            // Ten logins run at once on separate Site instances, and each must come back with the
            // ordinary error page.
            var pages = await Task.WhenAll(Enumerable.Range(0, 10).Select(i => Task.Run(() => LogIn(new Site(), Site.Unique("nobody"), "wrong"))));
            Assert.All(pages, html => Assert.Contains("Invalid Username/Password", html));
        }

        [Fact]
        public void FailedTriesBelowTheLimitAreForgottenOnLogin()
        {
            var site = new Site();
            var username = Site.Unique("dan");
            SignUp(site, username, "right1");
            LogIn(site, username, "wrong");
            LogIn(site, username, "wrong");
            Assert.Contains("Welcome " + username, LogIn(site, username, "right1"));
            // Two failures followed by a success reset the counter to 0; the column is an integer,
            // so no 0L here.
            Assert.Equal(0, Site.Sql("SELECT \"FailedLoginAttempts\" FROM \"UserReg\" WHERE \"Username\" = $1", username));
        }

        [Theory]
        [InlineData("/HomeLoan/Index", "Your Loan ID is", "/HomeLoan/CheckApplicationId", "applicationId", "/HomeLoan/ViewStatus", HomeForm)]
        [InlineData("/Loans/Carloan", "Your Loan ID is", "/Loans/CheckApplicationId", "LoanID", "/Loans/ViewStatus1", CarForm)]
        [InlineData("/Loans/EducationLoan", "Your Loan ID is", "/Loans/CheckApplicationId1", "LoanID", "/Loans/ViewStatus2", EducationForm)]
        [InlineData("/Loans/PersonalLoan", "Your Loan ID is", "/Loans/CheckApplicationId2", "LoanID", "/Loans/ViewStatus3", PersonalForm)]
        [InlineData("/Loans/BuissnessLoan", "Your Loan ID is", "/Loans/CheckApplicationId3", "LoanID", "/Loans/ViewStatus4", BusinessForm)]
        [InlineData("/Investment/MutualFund", "Your Mutual Fund Investment ID is", "/Investment/CheckApplicationId4", "Id", "/Investment/ViewStatus5", MutualFundForm)]
        [InlineData("/Investment/StockInvestments", "Your Stock Investment ID is", "/Investment/CheckApplicationId5", "Id", "/Investment/ViewStatus6", StockForm)]
        [InlineData("/Investment/BondInvestments", "Your Bond Investment ID is", "/Investment/CheckApplicationId6", "Id", "/Investment/ViewStatus7", BondForm)]
        [InlineData("/RetirnmentPlan/BasicPlan", "Your Basic Retirnment Plan Investment ID is", "/RetirnmentPlan/CheckApplicationId7", "Id", "/RetirnmentPlan/ViewStatus8", BasicForm)]
        [InlineData("/RetirnmentPlan/EnhancePlan", "Your Enhance Retirnment Plan Investment ID is", "/RetirnmentPlan/CheckApplicationId8", "Id", "/RetirnmentPlan/ViewStatus9", EnhanceForm)]
        [InlineData("/RetirnmentPlan/PremiumPlan", "Your Premium Retirnment Plan Investment ID is", "/RetirnmentPlan/CheckApplicationId9", "Id", "/RetirnmentPlan/ViewStatus10", PremiumForm)]
        public void ApplicationIsSavedAndItsStatusShown(string page, string idMessage, string check, string idField, string status, string form)
        {
            var site = new Site();
            var fields = Fields(form);
            var html = site.Post(page, fields);
            Assert.Matches("(?i)successfully", html);
            var id = Site.IdIn(html, idMessage);

            html = site.Post(check, (idField, id));
            // Status pages take the id either as a path segment or as a query parameter, for
            // example ViewStatus1/5 or ViewStatus?applicationId=5.
            Assert.Matches("^" + status + "(/|\\?" + idField + "=)" + id + "$", site.Url);
            // Every posted value except the dates must appear on the status page.
            foreach (var (name, value) in fields.Where(f => !f.Item1.EndsWith("Date")))
                Assert.Contains((string)value, html);
        }

        [Theory]
        [InlineData("/Loans/Carloan", CarForm, "CarLoan")]
        [InlineData("/Loans/EducationLoan", EducationForm, "EducationLoan")]
        [InlineData("/Loans/PersonalLoan", PersonalForm, "PersonalLoan")]
        [InlineData("/Loans/BuissnessLoan", BusinessForm, "BusinessLoan")]
        public void LoanFormWithAnInvalidAmountIsShownAgainAndNotSaved(string page, string form, string table)
        {
            var email = Site.Unique("bad") + "@test.example";
            // Swaps in a non-numeric LoanAmount, and a unique email to look the row up by.
            var html = new Site().Post(page, Fields(form).Select(f => f.Item1 == "Email" ? ("Email", email) : f.Item1 == "LoanAmount" ? ("LoanAmount", "lots") : f).ToArray());
            // MVC's default model binder message; the form comes back without a loan ID.
            Assert.Contains("The value 'lots' is not valid for LoanAmount.", html);
            Assert.DoesNotContain("Your Loan ID is", html);
            // A count by the unique email proves nothing was inserted.
            Assert.Equal(0L, Site.Sql("SELECT count(*) FROM \"" + table + "\" WHERE \"Email\" = $1", email));
        }

        [Theory]
        [InlineData("/HomeLoan/Index", "/HomeLoan/CheckApplicationId", "applicationId", "Application ID not found.")]
        [InlineData("/Loans/Carloan", "/Loans/CheckApplicationId", "LoanID", "Application ID not found.")]
        [InlineData("/Investment/BondInvestments", "/Investment/CheckApplicationId6", "Id", "ID not found.")]
        public void UnknownIdOnAStatusCheckReturnsToTheForm(string page, string check, string idField, string message)
        {
            var site = new Site();
            var html = site.Post(check, (idField, 987654321));
            // An id with no stored row sends the user back to the application form with a
            // not-found message.
            Assert.Equal(page, site.Url);
            Assert.Contains("<p>" + message + "</p>", html);
        }
    }
}
