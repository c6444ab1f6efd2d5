-- The site's tables, named as the data contexts and the retirement plan operations read them.
CREATE TABLE "UserReg" ("Username" text PRIMARY KEY, "Passwords" text, "Email" text, "Mobile" text, "DOB" timestamp NOT NULL,
    "Address" text, "FailedLoginAttempts" integer NOT NULL DEFAULT 0, "LastFailedLogin" timestamp);

CREATE TABLE "Accounts" ("AccountId" serial PRIMARY KEY, "AccountNumber" text, "Email" text, "FirstName" text, "LastName" text,
    "PhoneNumber" text, "Addres" text, "City" text, "States" text, "Country" text, "CreatedAt" timestamp NOT NULL DEFAULT now());

CREATE TABLE "DeletedAccounts" ("DeletedAccountId" serial PRIMARY KEY, "AccountId" integer NOT NULL, "AccountNumber" text, "Email" text,
    "FirstName" text, "LastName" text, "PhoneNumber" text, "Addres" text, "City" text, "States" text, "Country" text, "CreatedAt" timestamp NOT NULL);

-- A deleted account is kept in "DeletedAccounts".
CREATE FUNCTION archive_account() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    INSERT INTO "DeletedAccounts" ("AccountId", "AccountNumber", "Email", "FirstName", "LastName", "PhoneNumber", "Addres", "City", "States", "Country", "CreatedAt")
    VALUES (OLD."AccountId", OLD."AccountNumber", OLD."Email", OLD."FirstName", OLD."LastName", OLD."PhoneNumber", OLD."Addres", OLD."City", OLD."States", OLD."Country", OLD."CreatedAt");
    RETURN OLD;
END $$;
CREATE TRIGGER "Accounts_archive" AFTER DELETE ON "Accounts" FOR EACH ROW EXECUTE FUNCTION archive_account();

CREATE TABLE "HomeLoan" ("Application_id" serial PRIMARY KEY, "Full_Name" text, "Email" text, "Phone_number" text,
    "laon_amount" numeric NOT NULL, "loan_term" integer NOT NULL, "additional_info" text, "Status" text);

CREATE TABLE "CarLoan" ("LoanID" serial PRIMARY KEY, "BorrowerName" text, "LoanAmount" numeric NOT NULL, "InterestRate" numeric NOT NULL,
    "LoanTerm" integer NOT NULL, "MonthlyPayment" numeric NOT NULL, "StartDate" timestamp NOT NULL, "VehicleMake" text, "VehicleModel" text,
    "VehicleYear" integer NOT NULL, "Email" text, "Phone" text, "Status" text);

CREATE TABLE "EducationLoan" ("LoanID" serial PRIMARY KEY, "BorrowerName" text, "LoanAmount" numeric NOT NULL, "InterestRate" numeric NOT NULL,
    "LoanTerm" integer NOT NULL, "MonthlyPayment" numeric NOT NULL, "StartDate" timestamp NOT NULL, "InstitutionName" text, "DegreeProgram" text,
    "Email" text, "Phone" text, "Status" text);

CREATE TABLE "PersonalLoan" ("LoanID" serial PRIMARY KEY, "BorrowerName" text, "LoanAmount" numeric NOT NULL, "InterestRate" numeric NOT NULL,
    "LoanTerm" integer NOT NULL, "MonthlyPayment" numeric NOT NULL, "StartDate" timestamp NOT NULL, "Purpose" text, "Email" text, "Phone" text, "Status" text);

CREATE TABLE "BusinessLoan" ("LoanID" serial PRIMARY KEY, "BorrowerName" text, "BusinessName" text, "LoanAmount" numeric NOT NULL,
    "InterestRate" numeric NOT NULL, "LoanTerm" integer NOT NULL, "MonthlyPayment" numeric NOT NULL, "StartDate" timestamp NOT NULL, "Purpose" text,
    "Email" text, "Phone" text, "Status" text);

CREATE TABLE "MutualFundInvestments" ("Id" serial PRIMARY KEY, "FirstName" text, "LastName" text, "Email" text, "Phone" text, "FundName" text,
    "AmountInvested" numeric NOT NULL, "ExpectedReturn" numeric NOT NULL, "RiskLevel" text, "CreatedAt" timestamp NOT NULL, "status" text);

CREATE TABLE "StockInvestments" ("Id" serial PRIMARY KEY, "StockName" text, "FirstName" text, "LastName" text, "Email" text, "Phone" text,
    "AmountInvested" numeric NOT NULL, "Shares" integer NOT NULL, "ExpectedReturn" numeric NOT NULL, "CreatedAt" timestamp NOT NULL, "status" text);

CREATE TABLE "BondInvestments" ("Id" serial PRIMARY KEY, "FirstName" text, "LastName" text, "Email" text, "Phone" text, "BondName" text,
    "AmountInvested" numeric NOT NULL, "InterestRate" numeric NOT NULL, "MaturityYears" integer NOT NULL, "CreatedAt" timestamp NOT NULL, "status" text);

CREATE TABLE "BasicPlan" ("Id" serial PRIMARY KEY, "Email" text);
CREATE TABLE "EnhancePlan" ("Id" serial PRIMARY KEY, "Email" text);
CREATE TABLE "PremiumPlans" ("Id" serial PRIMARY KEY, "Email" text);
