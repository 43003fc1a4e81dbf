/*
 * Lets a user list, add, remove and test database connection strings through bindable view-model
 * objects. DatabaseConfigurationViewModel turns each ConnectionStringSettings entry into a
 * ConnectionInfo subclass chosen by its provider invariant name. It holds these in an observable
 * collection with one selected item. Each subclass keeps a provider-specific connection string
 * builder and exposes its keys as notifying properties, so edits made through bound fields change
 * Builder.ConnectionString directly. The test command in ConnectionInfo asks DbProviderFactories
 * for a factory by ProviderName, opens a connection with the current builder string and reports
 * the outcome through TestState and ExceptionMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MathCore.Annotations;
using MySql.Data.MySqlClient;
using FendeVel.Utilities.Commands;

// ReSharper disable AsyncVoidLambda

namespace FendeVel.Database.Dialogs
{
    /// <summary>
    /// Base for every connection entry: it holds the name and provider invariant name copied from
    /// the setting, and runs the connection test against whatever string the subclass's Builder
    /// produces.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming"), SuppressMessage("ReSharper", "MemberCanBeProtected.Global")]
    public abstract class ConnectionInfo : ViewModel
    {
        private readonly ConnectionStringSettings _Setting;

        /// <summary>
        /// Each subclass returns its own builder instance; the test reads its ConnectionString at
        /// the moment the command runs, so the test always sees the current edits.
        /// </summary>
        public abstract DbConnectionStringBuilder Builder { get; }

        private string _Name;
        public string Name { get => _Name; set => Set(ref _Name, value); }

        private string _ProviderName;
        [AffectsThe("ProviderType")]
        public string ProviderName { get => _ProviderName; set => Set(ref _ProviderName, value); }

        /// <summary>
        /// ProviderName is an invariant name like "System.Data.SqlClient", not a type name, so the
        /// type is that of the factory registered under it; null when none is.
        /// </summary>
        public Type ProviderType => Type.GetType(DbProviderFactories.GetFactoryClasses().Rows.Cast<System.Data.DataRow>()
            .FirstOrDefault(r => (string)r["InvariantName"] == ProviderName)?["AssemblyQualifiedName"] as string ?? string.Empty);

        private Exception _LastConnectionTestException;
        public Exception LastConnectionTestException
        {
            get => _LastConnectionTestException;
            set => Set(ref _LastConnectionTestException, value);
        }

        /// <summary>
        /// Walks the exception and its InnerException chain, one line per level, indenting each
        /// deeper level by two more spaces: an outer message "A" wrapping "B" gives "A", newline, "
        /// B", newline. Null while no test has failed, including during a test, because the command
        /// clears the exception first.
        /// </summary>
        [DependencyOn(nameof(LastConnectionTestException))]
        public string ExceptionMessage
        {
            get
            {
                var exception = LastConnectionTestException;
                if (exception is null)
                    return null;

                var message = new System.Text.StringBuilder();
                var message_prefix = string.Empty;
                do
                {
                    message.AppendLine(message_prefix + exception.Message);
                    exception = exception.InnerException;
                    message_prefix += "  ";
                } while (exception != null);
                return message.ToString();
            }
        }

        /// <summary>
        /// Not assigned in the constructor, so a new entry starts at Unknown, the enum's zero
        /// value.
        /// </summary>
        private ConnectionTestState _TestState;
        public ConnectionTestState TestState { get => _TestState; set => Set(ref _TestState, value); }

        public LambdaCommand TestConnectionCommand { get; }

        /// <summary>
        /// Disables its own command for the duration so a second test cannot start while one is
        /// awaiting, then clears the previous error and marks the state InProgress before any work.
        /// </summary>
        private async void OnTestConnectionCommandExecuted()
        {
            TestConnectionCommand.IsCanExecute = false;
            LastConnectionTestException = null;
            TestState = ConnectionTestState.InProgress;
            try
            {
                // GetFactory throws for an invariant name with no registered provider; that lands
                // in the catch below and is reported as Fail, the same as a failed open.
                var factory = DbProviderFactories.GetFactory(ProviderName);
                using (var connection = factory.CreateConnection())
                {
                    if (connection is null)
                        throw new NullReferenceException("Провайдер не выдал объекта соединения с базой данных");
                    // The string is taken from the builder at this point, so whatever was typed
                    // into the typed properties is what gets opened.
                    connection.ConnectionString = Builder.ConnectionString;
                    // ConfigureAwait(true) resumes on the captured context, so the TestState and
                    // IsCanExecute assignments after the await run on the context the command was
                    // started from.
                    await connection.OpenAsync().ConfigureAwait(true);
                    connection.Close();
                }

                TestState = ConnectionTestState.Success;
            }
            catch (Exception exception)
            {
                LastConnectionTestException = exception;
                TestState = ConnectionTestState.Fail;
            }
            // Runs after both the success and the failure path, so the command is enabled again
            // whatever the outcome.
            TestConnectionCommand.IsCanExecute = true;
        }

        /// <summary>
        /// Only name and provider are copied into fields here; subclasses create their own builder
        /// from Setting.ConnectionString after this base constructor returns.
        /// </summary>
        protected ConnectionInfo(ConnectionStringSettings Setting) : base(true)
        {
            _Setting = Setting;
            _Name = Setting.Name;
            _ProviderName = Setting.ProviderName;
            TestConnectionCommand = new LambdaCommand(OnTestConnectionCommandExecuted);
        }
    }

    /// <summary>
    /// Holds the editable list of connections and the current selection, with commands that add an
    /// entry for a chosen provider and remove a given entry.
    /// </summary>
    public class DatabaseConfigurationViewModel : ViewModel
    {

        public ObservableCollection<ConnectionInfo> ConnectionStrings { get; }

        private ConnectionInfo _SelectedConnectionString;
        public ConnectionInfo SelectedConnectionString { get => _SelectedConnectionString; set => Set(ref _SelectedConnectionString, value); }

        public LambdaCommand CreateConnectionCommand { get; }

        /// <summary>
        /// Takes the provider invariant name as the command parameter; a non-string parameter is
        /// ignored, while an unrecognised name throws NotSupportedException out of the command.
        /// </summary>
        private void OnCreateConnectionCommandExecuted(object parameter)
        {
            if (!(parameter is string provider_name))
                return;

            ConnectionInfo info;
            switch (provider_name)
            {
                case "System.Data.SqlClient":
                    info = new SqlServerConnectionInfo();
                    break;
                case "MySql.Data.MySqlClient":
                    info = new MySqlConnectionInfo();
                    break;
                // Only the EF6 name is offered for new SQLite entries, although the constructor
                // also accepts plain System.Data.SQLite when loading settings.
                case "System.Data.SQLite.EF6":
                    info = new SQLiteConnectionInfo();
                    break;
                default:
                    throw new NotSupportedException($"Провайдер {provider_name} не поддерживается");
            }
            // Counts existing names starting with "Connection" to pick a suffix: with none the new
            // entry is "Connection", with "Connection" already present it becomes "Connection #1",
            // and with two such names "Connection #2". The new entry is added but not selected.
            var connection_number = ConnectionStrings.Count(c => c.Name.StartsWith("Connection"));
            info.Name = connection_number == 0 ? "Connection" : $"Connection #{connection_number}";
            ConnectionStrings.Add(info);
        }

        public LambdaCommand<ConnectionInfo> RemoveConnectionCommand { get; }

        /// <summary>
        /// Keeps remove disabled for a null or foreign parameter, since only items currently in the
        /// list qualify.
        /// </summary>
        private bool IsRemoveConnectionCommandCanExecuted(ConnectionInfo connection) => ConnectionStrings.Contains(connection);

        private void OnRemoveConnectionCommandExecuted(ConnectionInfo connection)
        {
            ConnectionStrings.Remove(connection);
            // Clears the selection when the removed item was the selected one, so the bound view
            // does not keep showing an entry that has left the list; the check is by reference.
            if (ReferenceEquals(_SelectedConnectionString, connection))
                SelectedConnectionString = null;
        }

        /// <summary>
        /// Maps each setting to a subclass by its provider name; unrecognised providers still
        /// appear, wrapped in DefaultConnectionInfo with a generic key/value builder and no typed
        /// fields.
        /// </summary>
        public DatabaseConfigurationViewModel([NotNull] IEnumerable<ConnectionStringSettings> ConnectionStrings, string DefaultConnectionStringName) : base(true)
        {
            var items = new ObservableCollection<ConnectionInfo>();
            foreach (var str in ConnectionStrings)
            {
                ConnectionInfo info;
                switch (str.ProviderName)
                {
                    case "System.Data.SqlClient":
                        info = new SqlServerConnectionInfo(str);
                        break;
                    case "MySql.Data.MySqlClient":
                        info = new MySqlConnectionInfo(str);
                        break;
                    case "System.Data.SQLite":
                    case "System.Data.SQLite.EF6":
                        info = new SQLiteConnectionInfo(str);
                        break;
                    default:
                        info = new DefaultConnectionInfo(str);
                        break;
                }
                items.Add(info);
            }
            this.ConnectionStrings = items;
            // Assigned through the field, so no change notification is raised while constructing;
            // the first entry whose name matches is selected, or none when no name matches.
            _SelectedConnectionString = items.FirstOrDefault(str => str.Name == DefaultConnectionStringName);

            CreateConnectionCommand = new LambdaCommand(OnCreateConnectionCommandExecuted);
            RemoveConnectionCommand = new LambdaCommand<ConnectionInfo>(OnRemoveConnectionCommandExecuted, IsRemoveConnectionCommandCanExecuted);
        }
    }

    /// <summary>
    /// Fallback for providers without a dedicated subclass: the entry can still be named and
    /// tested, with its connection string kept as raw key/value pairs.
    /// </summary>
    public class DefaultConnectionInfo : ConnectionInfo
    {
        private readonly DbConnectionStringBuilder _Builder;
        public override DbConnectionStringBuilder Builder => _Builder;

        public DefaultConnectionInfo(ConnectionStringSettings Setting) : base(Setting)
        {
            _Builder = new DbConnectionStringBuilder { ConnectionString = Setting.ConnectionString };
        }
    }

    /// <summary>
    /// Maps the shared server fields onto MySQL builder keys: Server to Server and DatabaseName to
    /// Database. Each setter compares with the builder's current value and returns without
    /// notification when equal, and otherwise writes straight into the builder.
    /// </summary>
    public class MySqlConnectionInfo : SqlConnectionInfo
    {
        private readonly MySqlConnectionStringBuilder _Builder;

        public override DbConnectionStringBuilder Builder => _Builder;

        public override string Server
        {
            get => _Builder.Server;
            set
            {
                if (Equals(Server, value)) return;
                _Builder.Server = value;
                OnPropertyChanged();
            }
        }

        public override string DatabaseName
        {
            get => _Builder.Database;
            set
            {
                if (Equals(DatabaseName, value)) return;
                _Builder.Database = value;
                OnPropertyChanged();
            }
        }

        public override string UserName
        {
            get => _Builder.UserID;
            set
            {
                if (Equals(UserName, value)) return;
                _Builder.UserID = value;
                OnPropertyChanged();
            }
        }

        public override string Password
        {
            get => _Builder.Password;
            set
            {
                if (Equals(Password, value)) return;
                _Builder.Password = value;
                OnPropertyChanged();
            }
        }

        public override bool IntegratedSecurity
        {
            get => _Builder.IntegratedSecurity;
            set
            {
                if (Equals(IntegratedSecurity, value)) return;
                _Builder.IntegratedSecurity = value;
                OnPropertyChanged();
            }
        }

        public override int ConnectTimeout
        {
            // The MySQL builder stores the timeout as an unsigned value, hence the casts both
            // ways; in an unchecked context a negative value such as -1 becomes 4294967295.
            get => (int)_Builder.ConnectionTimeout;
            set
            {
                if (Equals(ConnectTimeout, value)) return;
                _Builder.ConnectionTimeout = (uint)value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Used by CreateConnectionCommand: starts from an empty connection string with the MySQL
        /// invariant name, and the caller then replaces the entry's name.
        /// </summary>
        public MySqlConnectionInfo() : this(new ConnectionStringSettings("Name", "", "MySql.Data.MySqlClient")) { }

        public MySqlConnectionInfo(ConnectionStringSettings Setting) : base(Setting)
        {
            _Builder = new MySqlConnectionStringBuilder(Setting.ConnectionString);
        }
    }

    /// <summary>
    /// Common editable fields for server-based providers, letting one view bind to both SQL Server
    /// and MySQL entries whichever builder keys they use underneath.
    /// </summary>
    public abstract class SqlConnectionInfo : ConnectionInfo
    {
        public abstract string Server { get; set; }
        public abstract string DatabaseName { get; set; }
        public abstract string UserName { get; set; }
        public abstract string Password { get; set; }
        public abstract bool IntegratedSecurity { get; set; }
        public abstract int ConnectTimeout { get; set; }

        protected SqlConnectionInfo(ConnectionStringSettings Setting) : base(Setting) { }

    }

    /// <summary>
    /// SQLite entries have no server or login fields; the file path, URI, password, cache size and
    /// timeouts are read from and written into the SQLite builder through the same
    /// compare-then-notify setters.
    /// </summary>
    public class SQLiteConnectionInfo : ConnectionInfo
    {
        private readonly SQLiteConnectionStringBuilder _Builder;
        public override DbConnectionStringBuilder Builder => _Builder;

        public string DataSource
        {
            get => _Builder.DataSource;
            set
            {
                if (Equals(DataSource, value)) return;
                _Builder.DataSource = value;
                OnPropertyChanged();
            }
        }

        public string Uri
        {
            get => _Builder.Uri;
            set
            {
                if (Equals(Uri, value)) return;
                _Builder.Uri = value;
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get => _Builder.Password;
            set
            {
                if (Equals(Password, value)) return;
                _Builder.Password = value;
                OnPropertyChanged();
            }
        }

        public int CacheSize
        {
            get => _Builder.CacheSize;
            set
            {
                if (Equals(CacheSize, value)) return;
                _Builder.CacheSize = value;
                OnPropertyChanged();
            }
        }

        public int BusyTimeout
        {
            get => _Builder.BusyTimeout;
            set
            {
                if (Equals(BusyTimeout, value)) return;
                _Builder.BusyTimeout = value;
                OnPropertyChanged();
            }
        }

        public int WaitTimeout
        {
            get => _Builder.WaitTimeout;
            set
            {
                if (Equals(WaitTimeout, value)) return;
                _Builder.WaitTimeout = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Uses the EF6 invariant name, matching the value CreateConnectionCommand switches on for
        /// SQLite.
        /// </summary>
        public SQLiteConnectionInfo() : this(new ConnectionStringSettings("Name", "", "System.Data.SQLite.EF6")) { }

        public SQLiteConnectionInfo(ConnectionStringSettings Setting) : base(Setting)
        {
            _Builder = new SQLiteConnectionStringBuilder(Setting.ConnectionString);
        }
    }

    /// <summary>
    /// Maps Server to the builder's DataSource and DatabaseName to InitialCatalog, keeping the same
    /// compare-then-notify setters as the MySQL entry.
    /// </summary>
    public class SqlServerConnectionInfo : SqlConnectionInfo
    {
        private readonly System.Data.SqlClient.SqlConnectionStringBuilder _Builder;
        public override DbConnectionStringBuilder Builder => _Builder;

        public override string Server
        {
            get => _Builder.DataSource;
            set
            {
                if (Equals(Server, value)) return;
                _Builder.DataSource = value;
                OnPropertyChanged();
            }
        }

        public override string DatabaseName
        {
            get => _Builder.InitialCatalog;
            set
            {
                if (Equals(DatabaseName, value)) return;
                _Builder.InitialCatalog = value;
                OnPropertyChanged();
            }
        }

        public override string UserName
        {
            get => _Builder.UserID;
            set
            {
                if (Equals(UserName, value)) return;
                _Builder.UserID = value;
                OnPropertyChanged();
            }
        }

        public override string Password
        {
            get => _Builder.Password;
            set
            {
                if (Equals(Password, value)) return;
                _Builder.Password = value;
                OnPropertyChanged();
            }
        }

        public override bool IntegratedSecurity
        {
            get => _Builder.IntegratedSecurity;
            set
            {
                if (Equals(IntegratedSecurity, value)) return;
                _Builder.IntegratedSecurity = value;
                OnPropertyChanged();
            }
        }

        public override int ConnectTimeout
        {
            get => _Builder.ConnectTimeout;
            set
            {
                if (Equals(ConnectTimeout, value)) return;
                _Builder.ConnectTimeout = value;
                OnPropertyChanged();
            }
        }

        public SqlServerConnectionInfo() : this(new ConnectionStringSettings("Name", "", "System.Data.SqlClient")) { }

        public SqlServerConnectionInfo(ConnectionStringSettings Setting) : base(Setting)
        {
            _Builder = new System.Data.SqlClient.SqlConnectionStringBuilder(Setting.ConnectionString);
        }

    }

    /// <summary>
    /// Unknown is the zero value and the state of any entry not yet tested; InProgress is set for
    /// the duration of a test, and Success or Fail once it ends.
    /// </summary>
    public enum ConnectionTestState
    {
        Unknown,
        InProgress,
        Success,
        Fail
    }
}
