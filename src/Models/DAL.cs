/*
 * Runs a MySQL stored procedure by name and returns all its result sets as one DataSet, opening
 * and disposing a new connection from the DBConnection connection string on every call.
 */
using MySqlConnector;
using System.Collections;
using System.Configuration;
using System.Data;

namespace FirstNetSIService3.Models
{
    public class DAL
    {
        /// <summary>
        /// Passes an empty table, so every parameter the procedure declares gets a null value.
        /// </summary>
        public DataSet GetDataSetForPrc(string procName)
        {
            return GetDataSetForPrc(procName, new Hashtable());
        }

        /// <summary>
        /// Runs the stored procedure with the given parameters; each parameter the caller leaves out is passed as NULL.
        /// </summary>
        public DataSet GetDataSetForPrc(string procName, Hashtable parameters)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["DBConnection"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(procName, con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                con.Open();
                // Asks the server for the procedure's parameter list, which is why the connection
                // is opened first.
                MySqlCommandBuilder.DeriveParameters(cmd);
                foreach (MySqlParameter param in cmd.Parameters)
                {
                    // Keys must match the derived names exactly because a default Hashtable is
                    // case-sensitive, and any extra keys are ignored.
                    param.Value = parameters[param.ParameterName];
                }
                new MySqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }
}
