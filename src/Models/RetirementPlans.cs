/*
 * Raw ADO.NET create, read, update and delete for three retirement plan tables that hold only an
 * Id and an Email. PlanOperation keeps the table name and builds every SQL statement around it.
 * Run opens a fresh Npgsql connection per call, binds @Id and @Email, and hands the command to a
 * callback, while Read turns result rows into new T objects. Each public Operation class fixes one
 * table name and exposes renamed one-line wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace priviNo.Models
{
    /// <summary>
    /// The three plan types add no fields of their own and differ only as type arguments; the table
    /// each one uses comes from its Operation constructor.
    /// </summary>
    public class RetirementPlan
    {
        public int Id { get; set; }
        public string Email { get; set; }
    }

    public class BasicPlan : RetirementPlan { }

    public class EnhancePlan : RetirementPlan { }

    public class PremiumPlans : RetirementPlan { }

    // ADO.NET access to one retirement plan table.
    public abstract class PlanOperation<T> where T : RetirementPlan, new()
    {
        /// <summary>
        /// Written between double quotes in every statement, so PostgreSQL keeps its mixed case:
        /// "BasicPlan" rather than basicplan.
        /// </summary>
        private readonly string table;

        protected PlanOperation(string table)
        {
            this.table = table;
        }

        /// <summary>
        /// Both parameters are always bound, even when the SQL names only one. The connection and
        /// command are disposed as soon as run returns, so the callback must finish all its reading
        /// inside.
        /// </summary>
        private TResult Run<TResult>(string sql, int id, string email, Func<NpgsqlCommand, TResult> run)
        {
            using (var con = new NpgsqlConnection(BankingContext.ConnectionString))
            using (var cmd = new NpgsqlCommand(sql, con))
            {
                con.Open();
                cmd.Parameters.AddWithValue("Id", id);
                // A null email is bound as DBNull.Value, which stands for SQL NULL.
                cmd.Parameters.AddWithValue("Email", (object)email ?? DBNull.Value);
                return run(cmd);
            }
        }

        private List<T> Read(string sql, int id)
        {
            return Run(sql, id, null, cmd =>
            {
                var plans = new List<T>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by position, so the SELECTs must list Id before Email;
                        // a NULL Email becomes null.
                        plans.Add(new T { Id = reader.GetInt32(0), Email = reader.IsDBNull(1) ? null : reader.GetString(1) });
                    }
                }
                return plans;
            });
        }

        protected int Add(T plan)
        {
            // RETURNING sends back the generated Id, which is written into the caller's object.
            // The 0 passed for @Id is bound but unused, and the cast assumes the Id column is an
            // integer.
            plan.Id = Run($"INSERT INTO \"{table}\" (\"Email\") VALUES (@Email) RETURNING \"Id\"", 0, plan.Email, cmd => (int)cmd.ExecuteScalar());
            // The result is a fixed 1, not an affected-row count.
            return 1;
        }

        protected T Get(int id)
        {
            // FirstOrDefault gives null for an id with no row.
            return Read($"SELECT \"Id\", \"Email\" FROM \"{table}\" WHERE \"Id\" = @Id", id).FirstOrDefault();
        }

        protected List<T> GetAll()
        {
            // The 0 id is bound but not referenced by this SQL; rows come back in Id order.
            return Read($"SELECT \"Id\", \"Email\" FROM \"{table}\" ORDER BY \"Id\"", 0);
        }

        protected int Update(T plan)
        {
            // Returns the affected-row count, which is 0 when no row has plan.Id.
            return Run($"UPDATE \"{table}\" SET \"Email\" = @Email WHERE \"Id\" = @Id", plan.Id, plan.Email, cmd => cmd.ExecuteNonQuery());
        }

        protected int Delete(int id)
        {
            return Run($"DELETE FROM \"{table}\" WHERE \"Id\" = @Id", id, null, cmd => cmd.ExecuteNonQuery());
        }
    }

    public class BasicPlanOperation : PlanOperation<BasicPlan>
    {
        public BasicPlanOperation() : base("BasicPlan") { }
        public int AddBasicPlan(BasicPlan plan) => Add(plan);
        public BasicPlan GetBasicPlan(int id) => Get(id);
        public List<BasicPlan> GetAllBasicPlan() => GetAll();
        public int UpdateBasicPlan(BasicPlan plan) => Update(plan);
        public int DeleteBasicPlan(int id) => Delete(id);
    }

    public class EnhanceOperation : PlanOperation<EnhancePlan>
    {
        public EnhanceOperation() : base("EnhancePlan") { }
        public int AddEnhancePlan(EnhancePlan plan) => Add(plan);
        public EnhancePlan GetEnhancePlan(int id) => Get(id);
        public List<EnhancePlan> GetAllEnhancePlan() => GetAll();
        public int UpdateEnhancePlan(EnhancePlan plan) => Update(plan);
        public int DeleteEnhancePlan(int id) => Delete(id);
    }

    public class PremiumOperation : PlanOperation<PremiumPlans>
    {
        public PremiumOperation() : base("PremiumPlans") { }
        public int AddPremiumPlan(PremiumPlans plan) => Add(plan);
        public PremiumPlans GetPremiumPlan(int id) => Get(id);
        public List<PremiumPlans> GetAllPremiumPlan() => GetAll();
        public int UpdatePremiumPlan(PremiumPlans plan) => Update(plan);
        public int DeletePremiumPlan(int id) => Delete(id);
    }
}
