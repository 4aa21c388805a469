// Stand-in for an Entity Framework 6 provider for MySql.Data (none is served by any registry here): the provider
// manifest knows the store types of the model (int, varchar) and the SQL writer turns the command trees that
// Account, AdminRepo and HomeRepo cause (selects with filters and limits, inserts, updates, deletes) into MySQL.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using MySql.Data.MySqlClient;

namespace MySql.Data.EntityFramework
{
    public class MySqlProviderServices : DbProviderServices
    {
        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "MySql";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new MySqlProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new MySqlCommand();
            // EF sets the values of the tree's parameters later, finding each by the very name of its key.
            foreach (var parameter in commandTree.Parameters)
                command.Parameters.Add(new MySqlParameter { ParameterName = parameter.Key });
            command.CommandText = new SqlWriter(command).Write(commandTree);
            return CreateCommandDefinition(command);
        }
    }

    class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        const string Types = "<ProviderManifest Namespace='MySql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>"
            + "<Type Name='int' PrimitiveTypeKind='Int32' />"
            + "<Type Name='varchar' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength Minimum='1' Maximum='65535' DefaultValue='255' Constant='false' />"
            + "<Unicode DefaultValue='true' Constant='true' /><FixedLength DefaultValue='false' Constant='true' /></FacetDescriptions></Type>"
            + "</Types></ProviderManifest>";

        public MySqlProviderManifest() : base(XmlReader.Create(new StringReader(Types)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(((PrimitiveType)storeType.EdmType).GetEdmPrimitiveType());
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            // Every primitive kind other than Int32 is given varchar here, so dates, decimals,
            // booleans and the like would be stored as text, while the real MySQL provider maps
            // each to a store type of its own.
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[kind == PrimitiveTypeKind.Int32 ? "int" : "varchar"]);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // This stub gives no store schema or mapping XML, unlike the real manifest, which
            // returns readers for that information.
            return null;
        }
    }

    class SqlWriter
    {
        readonly MySqlCommand command;
        bool qualified = true;

        public SqlWriter(MySqlCommand command)
        {
            this.command = command;
        }

        public string Write(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
                return Sql(query.Query);
            // Columns of inserts, updates and deletes are written without the name of their row.
            qualified = false;
            var table = Table(((DbModificationCommandTree)tree).Target.Expression);
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
            {
                var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                var sql = "INSERT INTO " + table + " (" + string.Join(", ", sets.Select(s => Sql(s.Property)))
                    + ") VALUES (" + string.Join(", ", sets.Select(s => Sql(s.Value))) + ")";
                if (insert.Returning == null)
                    return sql;
                // The value that the store makes is the identity key: the first column returned.
                var key = Sql(((DbNewInstanceExpression)insert.Returning).Arguments[0]);
                return sql + "; SELECT " + Sql(insert.Returning) + " FROM " + table + " WHERE row_count() > 0 AND " + key + " = last_insert_id()";
            }
            var update = tree as DbUpdateCommandTree;
            if (update != null)
                return "UPDATE " + table + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Sql(s.Property) + " = " + Sql(s.Value)))
                    + " WHERE " + Sql(update.Predicate);
            return "DELETE FROM " + table + " WHERE " + Sql(((DbDeleteCommandTree)tree).Predicate);
        }

        static string Table(DbExpression scan)
        {
            var set = ((DbScanExpression)scan).Target;
            return "`" + (set.Table ?? set.Name) + "`";
        }

        string From(DbExpressionBinding input)
        {
            return "(" + Sql(input.Expression) + ") AS `" + input.VariableName + "`";
        }

        string Sql(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return "SELECT * FROM " + Table(e);
                case DbExpressionKind.Filter:
                    var filter = (DbFilterExpression)e;
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbExpressionKind.Project:
                    var project = (DbProjectExpression)e;
                    return "SELECT " + Sql(project.Projection) + " FROM " + From(project.Input);
                case DbExpressionKind.Limit:
                    var limit = (DbLimitExpression)e;
                    return Sql(limit.Argument) + " LIMIT " + Sql(limit.Limit);
                case DbExpressionKind.NewInstance:
                    var columns = ((StructuralType)e.ResultType.EdmType).Members;
                    return string.Join(", ", ((DbNewInstanceExpression)e).Arguments.Select((a, i) => Sql(a) + " AS `" + columns[i].Name + "`"));
                case DbExpressionKind.Property:
                    var property = (DbPropertyExpression)e;
                    return (qualified ? Sql(property.Instance) + "." : "") + "`" + property.Property.Name + "`";
                case DbExpressionKind.VariableReference:
                    return "`" + ((DbVariableReferenceExpression)e).VariableName + "`";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Constant:
                    var name = "c" + command.Parameters.Count;
                    command.Parameters.AddWithValue(name, ((DbConstantExpression)e).Value);
                    return "@" + name;
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.And:
                case DbExpressionKind.Or:
                case DbExpressionKind.Equals:
                    var binary = (DbBinaryExpression)e;
                    var op = e.ExpressionKind == DbExpressionKind.And ? " AND " : e.ExpressionKind == DbExpressionKind.Or ? " OR " : " = ";
                    return "(" + Sql(binary.Left) + op + Sql(binary.Right) + ")";
                // Only the expression kinds in the cases above are written. Other kinds throw
                // here, such as joins, sorts, comparisons other than = and function calls, while
                // the real provider writes them as SQL.
                default:
                    throw new NotSupportedException(e.ExpressionKind.ToString());
            }
        }
    }
}
