// Stand-in for the CRM host's framework (namespaces Act.Framework.*): not the real product. Its
// database is one SQLite file, read and written through Mono.Data.Sqlite, with the schema in
// schema.sql; only the members the plug-in calls, and what the example and tests need to log on
// and to add and read rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Act.Framework.Companies;
using Act.Framework.Entities;
using Act.Framework.Groups;
using Act.Framework.Lookups;
using Act.Framework.Opportunities;
using Act.Shared.Collections;
using Mono.Data.Sqlite;

namespace Act.Framework
{
    public class ActFramework
    {
        private string _connectionString;

        public ActFramework()
        {
            Companies = new CompanyManager(this);
            Groups = new GroupManager(this);
            Opportunities = new OpportunityManager(this);
        }

        /// <summary>The OLE DB connection string of the database logged on to.</summary>
        public string CurrentACTOLEDB2 { get; private set; }

        public ActUser CurrentUser { get; private set; }
        public CompanyManager Companies { get; }
        public GroupManager Groups { get; }
        public OpportunityManager Opportunities { get; }
        public LookupManager Lookups { get; } = new LookupManager();

        public void LogOn(string databaseFile, bool allowDelete)
        {
            OpenDatabase(databaseFile);
            CurrentUser = new ActUser { AllowDelete = allowDelete };
        }

        /// <summary>Opens the database file, making its tables when they are missing.</summary>
        public void OpenDatabase(string databaseFile)
        {
            _connectionString = "Data Source=" + databaseFile + ";BinaryGUID=False";
            CurrentACTOLEDB2 = "Provider=ACTOLEDB2;Data Source=" + databaseFile + ";Connect Timeout=30";
            using (var schema = new StreamReader(typeof(ActFramework).Assembly.GetManifestResourceStream("schema.sql")))
            {
                Query(schema.ReadToEnd());
            }
        }

        /// <summary>Runs SQL with its values as parameters @p0, @p1 …; a SELECT's rows come back.</summary>
        public DataTable Query(string sql, params object[] values)
        {
            using (var connection = new SqliteConnection(_connectionString))
            using (var command = new SqliteCommand(sql, connection))
            {
                connection.Open();
                for (var i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }

                return table;
            }
        }

        /// <summary>Adds a row: its values, in the table's column order, go in as parameters.</summary>
        public void Insert(string table, params object[] values)
        {
            Query("INSERT INTO " + table + " VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);
        }

        /// <summary>Reads entities of one kind; the SQL selects the key, then the name.</summary>
        internal TList Read<TEntity, TList>(string sql, params object[] values)
            where TEntity : Entity, new()
            where TList : EntityList, new()
        {
            var list = new TList();
            foreach (DataRow row in Query(sql, values).Rows)
            {
                list.Add(new TEntity { Framework = this, ID = row.Field<Guid>(0), Name = row.Field<string>(1) });
            }

            return list;
        }
    }

    public class ActUser
    {
        public bool AllowDelete { get; set; }
    }
}

namespace Act.Shared.Collections
{
    public class EntityList : List<Entity>
    {
    }
}

namespace Act.Framework.Entities
{
    /// <summary>A record of one table: its key, its name, and its deletion.</summary>
    public abstract class Entity
    {
        internal ActFramework Framework { get; set; }
        internal abstract string Table { get; }
        internal abstract string Key { get; }
        internal abstract string NameColumn { get; }
        public Guid ID { get; internal set; }
        public string Name { get; internal set; }

        public void Delete()
        {
            Framework.Query("DELETE FROM " + Table + " WHERE " + Key + " = @p0", ID);
        }
    }

    /// <summary>Finds the records of one kind by their IDs.</summary>
    public abstract class EntityManager<TEntity, TList>
        where TEntity : Entity, new()
        where TList : EntityList, new()
    {
        internal EntityManager(ActFramework framework)
        {
            Framework = framework;
        }

        internal ActFramework Framework { get; }

        internal TList ReadByID(Guid[] ids)
        {
            var entity = new TEntity();
            var parameters = string.Join(", ", ids.Select((id, i) => "@p" + i));
            return Framework.Read<TEntity, TList>("SELECT " + entity.Key + ", " + entity.NameColumn + " FROM " +
                entity.Table + " WHERE " + entity.Key + " IN (" + parameters + ")", ids.Cast<object>().ToArray());
        }
    }
}

namespace Act.Framework.Companies
{
    public class Company : Entity
    {
        internal override string Table => "COMPANY";
        internal override string Key => "COMPANYID";
        internal override string NameColumn => "COMPANY";
    }

    public class CompanyList : EntityList
    {
    }

    public class CompanyManager : EntityManager<Company, CompanyList>
    {
        internal CompanyManager(ActFramework framework) : base(framework)
        {
        }

        public CompanyList GetCompaniesByID(object sortCriteria, Guid[] ids)
        {
            return ReadByID(ids);
        }
    }
}

namespace Act.Framework.Contacts
{
    public class Contact : Entity
    {
        internal override string Table => "CONTACT";
        internal override string Key => "CONTACTID";
        internal override string NameColumn => "CONTACT";
    }

    public class ContactList : EntityList
    {
    }
}

namespace Act.Framework.Groups
{
    public class Group : Entity
    {
        internal override string Table => "TBL_GROUP";
        internal override string Key => "GROUPID";
        internal override string NameColumn => "NAME";

        public bool HasSubGroups => Framework.Query("SELECT 1 FROM TBL_GROUP WHERE PARENTID = @p0", ID).Rows.Count > 0;

        public string[] GetCriteria()
        {
            return Framework.Query("SELECT CRITERIA FROM GROUP_CRITERIA WHERE GROUPID = @p0", ID)
                .AsEnumerable().Select(row => row.Field<string>(0)).ToArray();
        }

        public Contacts.ContactList GetContacts()
        {
            return Framework.Read<Contacts.Contact, Contacts.ContactList>(
                "SELECT CONTACT.CONTACTID, CONTACT.CONTACT FROM CONTACT JOIN GROUP_CONTACT" +
                " ON GROUP_CONTACT.CONTACTID = CONTACT.CONTACTID WHERE GROUP_CONTACT.GROUPID = @p0", ID);
        }
    }

    public class GroupList : EntityList
    {
    }

    public class GroupManager : EntityManager<Group, GroupList>
    {
        internal GroupManager(ActFramework framework) : base(framework)
        {
        }

        public GroupList GetGroups()
        {
            return Framework.Read<Group, GroupList>("SELECT GROUPID, NAME FROM TBL_GROUP");
        }

        public GroupList GetGroupsByID(object sortCriteria, Guid[] ids)
        {
            return ReadByID(ids);
        }
    }
}

namespace Act.Framework.Opportunities
{
    public class Opportunity : Entity
    {
        internal override string Table => "OPPORTUNITY";
        internal override string Key => "OPPORTUNITYID";
        internal override string NameColumn => "OPPORTUNITY_NAME";
    }

    public class OpportunityList : EntityList
    {
    }

    /// <summary>Where a current opportunity list came from.</summary>
    public interface IOpportunitySource
    {
    }

    public class OpportunityManager : EntityManager<Opportunity, OpportunityList>
    {
        internal OpportunityManager(ActFramework framework) : base(framework)
        {
        }

        public OpportunityList GetOpportunitiesByID(object sortCriteria, Guid[] ids)
        {
            return ReadByID(ids);
        }
    }
}

namespace Act.Framework.Lookups
{
    public class LookupManager
    {
        public Opportunities.IOpportunitySource LookupOpportunities(Opportunities.OpportunityList list)
        {
            return new OpportunityLookup(list);
        }

        /// <summary>A lookup that yields the given opportunities.</summary>
        private class OpportunityLookup : Opportunities.IOpportunitySource
        {
            internal OpportunityLookup(Opportunities.OpportunityList list)
            {
                List = list;
            }

            internal Opportunities.OpportunityList List { get; }
        }
    }
}
