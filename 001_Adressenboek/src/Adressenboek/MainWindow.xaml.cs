/*
 * Shows the contacts stored in a MariaDB/MySQL table `Contacten` in a grid, and lets the user
 * search, add, edit, delete and pick a contact. The constructor reads the command line, opens the
 * database, creates the table if needed and fills the grid. Every change to the search text, every
 * insert and every delete reloads the grid through VulDataGrid, which builds a new collection each
 * time. Committed row edits are written back in DataGridContacten_RowEditEnding. OK or a row
 * double-click hands the selected contact's email to SaveEmail2Reg and then closes the window.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using NorteBex;
using MySql.Data.MySqlClient;

namespace Adressenboek
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set false while RowEditEnding runs its own CommitEdit, so a nested RowEditEnding raised
        /// during that commit does nothing.
        /// </summary>
        private bool _handle = true;
        /// <summary>
        /// True when the first command-line argument is "los", ignoring case. The chosen email is
        /// then opened as a mailto link instead of being passed to CommonDLL.SchrijfReg.
        /// </summary>
        private bool los = false;
        /// <summary>
        /// Row model bound to the grid. A row added through the grid keeps the default ID 0 until
        /// it has been inserted and reloaded, and the save and delete code relies on that 0.
        /// </summary>
        public class cContact
        {
            public int ID { get; set; }
            public string Naam { get; set; }
            public string Email { get; set; }
        }
        public MainWindow()
        {
            // args[0] is the program path, so args[1] is the first user-supplied argument.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)            {
                if (args[1].Equals("los", StringComparison.OrdinalIgnoreCase))
                {
                    los = true;
                }
            }

                InitializeComponent();
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            // Must run before the table check and the first query, which both use the connection
            // opened here.
            OpenDatabases();
            if (!DatabaseDLL.BestaatMariaTabel("Contacten"))
            {
                DatabaseDLL.MariaExecute(@"CREATE TABLE `Contacten` (
	                            `ID` INT(11) NOT NULL AUTO_INCREMENT,
	                            `Naam` VARCHAR(100) NULL DEFAULT '',
                            	`Email` VARCHAR(100) NULL DEFAULT '',
	                            PRIMARY KEY(`ID`))
                                COLLATE='latin1_swedish_ci'
                                ENGINE=InnoDB;");
            }


            // An empty selection falls into the unfiltered branch of VulDataGrid, so the full list
            // is shown.
            DataGridContacten.ItemsSource = VulDataGrid("");
            SearchBox.Focus();

        }

        /// <summary>
        /// Runs one query and copies each row into a new collection. Callers replace ItemsSource
        /// with it rather than editing the current list.
        /// </summary>
        private ObservableCollection<cContact> VulDataGrid(string Selectie)
        {
            ObservableCollection<cContact> DgContacten = new ObservableCollection<cContact>();

            string query = "";
            // Filtering starts at three characters. For example, "an" lists everything, while
            // "ann" lists rows whose Naam or Email contains "ann".
            if (Selectie.Length > 2)
            {
                // Passed through MySqlHelper.EscapeString before being placed inside the quoted
                // LIKE patterns.
                string veilig = MySqlHelper.EscapeString(Selectie);
                query = "SELECT * FROM Contacten Where Naam LIKE '%" + veilig + "%' or Email LIKE '%" + veilig + "%' ORDER BY Naam,Email";
            }
            else
            {
                query = "SELECT * FROM Contacten ORDER BY Naam,Email";
            }
            using (MySqlDataReader reader = DatabaseDLL.MariaExecuteReader(query))
            {
                // With no matching rows the loop is skipped and an empty collection is returned.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        cContact contact = new cContact();
                        // The ID is read as text and parsed back to an int.
                        contact.ID = int.Parse(reader["ID"].ToString());
                        contact.Naam = reader["Naam"].ToString();
                        contact.Email = reader["Email"].ToString();
                        DgContacten.Add(contact);
                    }
                }
            }

            return DgContacten;
        }

        void OpenDatabases()
        {
            try
            {
                // Connects only when the stored value "MariaDBActive", read with default "0",
                // equals "1". Otherwise no connection is opened here.
                if (DatabaseDLL.LeesDBGegevens(1, "MariaDBActive", "0") == "1")
                {
                    DatabaseDLL.MariaDBActive = true;
                    DatabaseDLL.LoadMariaDBini();
                    DatabaseDLL.ConnectMaria();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("fout openen database./r/n)" + ex.Message);
                DatabaseDLL.AccessCon.Close();
            }

        }

        private void LbEmail_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void SourceUpdated_event(object sender, DataTransferEventArgs e)
        {
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            DataGridContacten.ItemsSource = VulDataGrid(SearchBox.Text);
        }

        /// <summary>
        /// With CanUserAddRows on, the grid's last item is the new-row placeholder, so selecting
        /// the last item and starting an edit begins typing a new contact in the first column.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataGridContacten.CanUserAddRows = true;
            DataGridContacten.IsReadOnly = false;
            DataGridContacten.Focus();
            var current = new DataGridCellInfo(DataGridContacten.Items[DataGridContacten.Items.Count-1], DataGridContacten.Columns[0]);
            DataGridContacten.CurrentCell = current;

            DataGridContacten.BeginEdit();
        }

        private void DataGridContacten_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
        
        /// <summary>
        /// Only committed edits are saved. Rows with ID &gt; 0 are updated in place. Any other row
        /// is inserted and then the grid is reloaded, so the new row gets its AUTO_INCREMENT ID
        /// from the table. After saving, the grid goes back to read-only.
        /// </summary>
        private void DataGridContacten_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            if (_handle)
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    _handle = false;
                    // Pushes the edited cell values into the cContact before they are read for the
                    // query.
                    DataGridContacten.CommitEdit();

                    cContact ctt = e.Row.Item as cContact;
                    String Query = "";
                    string naam = MySqlHelper.EscapeString(ctt.Naam ?? "");
                    string email = MySqlHelper.EscapeString(ctt.Email ?? "");
                    if (ctt.ID > 0)
                    {
                        Query = "UPDATE Contacten SET Naam = '" + naam + "', Email ='" + email + "' WHERE ID = " + ctt.ID;
                    }
                    else
                    {
                        Query = "INSERT INTO Contacten (Naam, Email) VALUES ('" + naam + "', '" + email + "')";
                    }
                    DatabaseDLL.MariaExecute(Query);
                    if (ctt.ID == 0)
                    {
                        DataGridContacten.ItemsSource = VulDataGrid(SearchBox.Text);
                    }

                    DataGridContacten.IsReadOnly = true;
                    _handle = true;
                }
            }
        }

        private void DataGridContacten_AddingNewItem(object sender, AddingNewItemEventArgs e)
        {

        }

        /// <summary>
        /// Turns off CanUserAddRows so no placeholder row appears. It then starts editing the first
        /// column of the selected row, and saving happens in RowEditEnding.
        /// </summary>
        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridContacten.SelectedIndex != -1)
            {
                DataGridContacten.CanUserAddRows = false;
                DataGridContacten.IsReadOnly = false;
                DataGridContacten.Focus();
                var current = new DataGridCellInfo(DataGridContacten.Items[DataGridContacten.SelectedIndex], DataGridContacten.Columns[0]);
                DataGridContacten.CurrentCell = current;

                DataGridContacten.BeginEdit();
            }

        }

        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletes only after a Yes answer, and only for rows that exist in the table (ID > 0).
            // The grid is then reloaded with the current search text.
            if (DataGridContacten.SelectedIndex >-1)
            {
                cContact ctt = DataGridContacten.SelectedItem as cContact;
                if (ctt != null && ctt.ID > 0)
                {
                    if (MessageBox.Show("Weet u zeker dat u geselecteerde contact wilt verwijderen?",
            "Bevestig",
            MessageBoxButton.YesNo,
            MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        DatabaseDLL.MariaExecute("DELETE  FROM Contacten  WHERE ID = " + ctt.ID);
                        DataGridContacten.ItemsSource = VulDataGrid(SearchBox.Text);
                    }
                }
            }
        }

        private void DataGridContacten_TargetUpdated(object sender, DataTransferEventArgs e)
        {

        }

        private void DataGridContacten_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void DataGridContacten_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }


        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SaveEmail2Reg();
            Close();
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise the email either goes to a mailto link or is
        /// stored under "Contacten"/"Email", depending on the los flag.
        /// </summary>
        private void SaveEmail2Reg()
        {
            cContact ctt = DataGridContacten.SelectedItem as cContact;
            if (ctt == null)
            {
                return;
            }
            if (los)
            {
                try
                {
                    // A failure to start the mail program is shown, and the window still closes.
                    System.Diagnostics.Process.Start("mailto:" + ctt.Email);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
            }
            else { CommonDLL.SchrijfReg("Contacten", "Email", ctt.Email); }

        }

        /// <summary>
        /// Closes without passing on any contact.
        /// </summary>
        private void BtnSluiten_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Same as OK: the selected row's email is handed on and the window closes.
        /// </summary>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            SaveEmail2Reg();
            Close();
        }

        /// <summary>
        /// When Enter leaves exactly one match, that row is selected and focus moves to OK so the
        /// user can confirm it.
        /// </summary>
        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if((e.Key == Key.Return) && DataGridContacten.Items.Count == 1)
            {
                DataGridContacten.SelectedIndex = 0;
                btnOK.Focus();
            }
        }
    }
}
