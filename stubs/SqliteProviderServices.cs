// Stand-in for an Entity Framework 6 provider for SQLite, which no registry here serves for this
// processor: provider services, manifest and SQL generation over Mono.Data.Sqlite, so that SQLite
// stands in for SQL Server. Every value reaches SQLite as a command parameter.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;

namespace SqliteEF
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The connection argument is ignored and every connection gets the same token, whereas
            // EF's SQL Server provider derives its token from the server it connects to.
            return "3";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateCommand();
            foreach (var parameter in commandTree.Parameters)
            {
                var storeParameter = command.CreateParameter();
                // Parameters get only a name here, with no DbType or size taken from the tree's
                // type usage, unlike EF's SQL Server provider, which sets them.
                storeParameter.ParameterName = parameter.Key;
                command.Parameters.Add(storeParameter);
            }
            command.CommandText = new SqlGenerator(command).Generate(commandTree);
            return CreateCommandDefinition(command);
        }
    }

    public class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        private const string Xml = @"<ProviderManifest Namespace='SQLite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>
<Type Name='integer' PrimitiveTypeKind='Int32' />
<Type Name='real' PrimitiveTypeKind='Double' />
<Type Name='datetime' PrimitiveTypeKind='DateTime'><FacetDescriptions><Precision DefaultValue='7' Constant='true' /></FacetDescriptions></Type>
<Type Name='text' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength DefaultValue='1073741823' Constant='true' /><Unicode DefaultValue='true' Constant='true' /><FixedLength DefaultValue='false' Constant='true' /></FacetDescriptions></Type>
</Types></ProviderManifest>";

        public SqliteProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            // Only the four manifest types can match, so any other primitive kind makes First
            // throw, and facets such as a maximum length are dropped; EF's SQL Server manifest
            // maps many more kinds and keeps facets.
            return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.PrimitiveTypeKind == kind));
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Gives null for every information type, where EF's SQL Server manifest returns
            // readers for its store schema definition and mapping.
            return null;
        }
    }

    // Writes SQLite's SQL for the command trees that the models produce.
    public class SqlGenerator
    {
        private readonly DbCommand command;

        public SqlGenerator(DbCommand command)
        {
            this.command = command;
        }

        public string Generate(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
            {
                return Query(query.Query);
            }
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
            {
                var clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                var sql = "INSERT INTO " + Table(insert.Target.Expression) + " (" + string.Join(", ", clauses.Select(c => Column(c.Property)))
                    + ") VALUES (" + string.Join(", ", clauses.Select(c => Expression(c.Value))) + ")";
                if (insert.Returning != null)
                {
                    sql += "; SELECT " + Columns(insert.Returning) + " FROM " + Source(insert.Target) + " WHERE rowid = last_insert_rowid()";
                }
                return sql;
            }
            var update = tree as DbUpdateCommandTree;
            if (update != null)
            {
                return "UPDATE " + Source(update.Target) + " SET "
                    + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property) + " = " + Expression(c.Value)))
                    + " WHERE " + Expression(update.Predicate);
            }
            var delete = (DbDeleteCommandTree)tree;
            return "DELETE FROM " + Source(delete.Target) + " WHERE " + Expression(delete.Predicate);
        }

        private string Query(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Project:
                    var project = (DbProjectExpression)e;
                    return "SELECT " + Columns(project.Projection) + " FROM " + Source(project.Input);
                case DbExpressionKind.Filter:
                    var filter = (DbFilterExpression)e;
                    return "SELECT * FROM " + Source(filter.Input) + " WHERE " + Expression(filter.Predicate);
                case DbExpressionKind.Sort:
                    var sort = (DbSortExpression)e;
                    return "SELECT * FROM " + Source(sort.Input) + " ORDER BY "
                        + string.Join(", ", sort.SortOrder.Select(k => Expression(k.Expression) + (k.Ascending ? " ASC" : " DESC")));
                case DbExpressionKind.Limit:
                    var limit = (DbLimitExpression)e;
                    return Query(limit.Argument) + " LIMIT " + Expression(limit.Limit);
            }
            // Only these four query shapes are translated and any other kind throws, where EF's
            // SQL Server generator handles grouping, inner joins, functions and the rest of the
            // tree language.
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        // A join and a filter over a join stay in the FROM clause, so that properties reach the
        // joined rows through the aliases of the join's inputs.
        private string Source(DbExpressionBinding binding)
        {
            var e = binding.Expression;
            var filter = e as DbFilterExpression;
            if (e.ExpressionKind == DbExpressionKind.Scan)
            {
                return Table(e) + " AS " + Quote(binding.VariableName);
            }
            if (e.ExpressionKind == DbExpressionKind.LeftOuterJoin)
            {
                var join = (DbJoinExpression)e;
                return Source(join.Left) + " LEFT OUTER JOIN " + Source(join.Right) + " ON " + Expression(join.JoinCondition);
            }
            if (filter != null && filter.Input.Expression.ExpressionKind == DbExpressionKind.LeftOuterJoin)
            {
                return Source(filter.Input) + " WHERE " + Expression(filter.Predicate);
            }
            return "(" + Query(e) + ") AS " + Quote(binding.VariableName);
        }

        private string Columns(DbExpression projection)
        {
            var row = (DbNewInstanceExpression)projection;
            var properties = ((RowType)row.ResultType.EdmType).Properties;
            return string.Join(", ", row.Arguments.Select((a, i) => Expression(a) + " AS " + Quote(properties[i].Name)));
        }

        private string Expression(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Property:
                    var property = (DbPropertyExpression)e;
                    var instance = property.Instance as DbPropertyExpression;
                    var alias = instance != null ? instance.Property.Name : ((DbVariableReferenceExpression)property.Instance).VariableName;
                    return Quote(alias) + "." + Quote(property.Property.Name);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Constant:
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "p" + command.Parameters.Count;
                    parameter.Value = ((DbConstantExpression)e).Value;
                    command.Parameters.Add(parameter);
                    return "@" + parameter.ParameterName;
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.Cast:
                    return Expression(((DbCastExpression)e).Argument);
                case DbExpressionKind.IsNull:
                    return "(" + Expression(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Not:
                    return "(NOT " + Expression(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.And:
                    return Binary(e, " AND ");
                case DbExpressionKind.Or:
                    return Binary(e, " OR ");
                case DbExpressionKind.Equals:
                    return Binary(e, " = ");
                case DbExpressionKind.NotEquals:
                    return Binary(e, " <> ");
                case DbExpressionKind.Case:
                    var c = (DbCaseExpression)e;
                    return "CASE" + string.Concat(c.When.Select((w, i) => " WHEN " + Expression(w) + " THEN " + Expression(c.Then[i])))
                        + " ELSE " + Expression(c.Else) + " END";
            }
            throw new NotSupportedException(e.ExpressionKind.ToString());
        }

        private string Binary(DbExpression e, string op)
        {
            var binary = (DbBinaryExpression)e;
            return "(" + Expression(binary.Left) + op + Expression(binary.Right) + ")";
        }

        private static string Table(DbExpression scan)
        {
            return Quote(((DbScanExpression)scan).Target.Name);
        }

        private static string Column(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
