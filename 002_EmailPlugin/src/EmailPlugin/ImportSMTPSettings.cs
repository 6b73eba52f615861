/*
 * Lets the user pick an SMTP account already set up in Microsoft Outlook or Outlook Express, and
 * hands its settings back to the caller. Every value is read from the Windows registry. The
 * constructor loads the profile names and the identity name/subkey pairs, then selects a mail
 * client. That starts a chain: the client combo fills the profile/identity combo, that combo fills
 * the server combo from a flat array of four strings per account, and the server combo fills
 * address, port and SSL. m_ALDefaultSelection carries the registry defaults that each step uses to
 * preselect the next, and Import joins the choices into ServerInfoRetrieve for reading after the
 * form closes.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Windows.Forms;
using ELUSBRTPluginManager;

namespace EmailPlugin
{
      public partial class ImportSMTPSettings : Form
      {
            #region Attributes
            /// <summary>
            /// Accounts of the chosen Outlook Express identity, four strings each: server, sender
            /// address, port and secure flag. The profile/identity handler fills it and the server
            /// handler indexes into it.
            /// </summary>
            string[] m_strArrGetOutlookExpressAccounts;
            /// <summary>
            /// Same four-string layout for the chosen Microsoft Outlook profile. It stays null
            /// until the profile handler first runs for an Outlook profile.
            /// </summary>
            string[] m_strArrGetMSOutlookAccounts;
            /// <summary>
            /// Outlook profile names, read once in the constructor. The array is empty when the
            /// profiles key cannot be read.
            /// </summary>
            string[] strArrProfiles;
            /// <summary>
            /// Outlook Express identity names and subkeys, interleaved as described in
            /// FindIdentitiesFromOutlookExpress and read once in the constructor.
            /// </summary>
            string[] strArrIdentities;
            /// <summary>
            /// Holds three entries after every GetDefaultSelectedValues call: mail client, profile
            /// or identity name, and SMTP server name, with blanks for values that could not be
            /// read. Index 0 preselects the client, index 1 the profile or identity, and index 2
            /// the server.
            /// </summary>
            ArrayList m_ALDefaultSelection;
            /// <summary>
            /// Reads single values by key path and value name for the two account readers.
            /// </summary>
            RegistrySettings localRegistry;
            /// <summary>
            /// Result handed to the caller. It is only assigned by Import after its checks pass.
            /// </summary>
            string ServerInfo = "";
            #endregion

            #region Constructor
            /// <summary>
            /// Constructor: Intialising the Registry objects and the SMTP SETTINGS FORM
            /// </summary>
            public ImportSMTPSettings()
            {
                  // Any exception during setup is caught and ignored, so the form still opens with
                  // whatever was filled in before the failure.
                  try
                  {
                        InitializeComponent();
                        localRegistry = new RegistrySettings();
                        m_ALDefaultSelection = new ArrayList();

                        // Both lists are read once here and reused each time the mail client
                        // selection changes.
                        strArrProfiles = this.FindProfileFromMSOutlook();
                        strArrIdentities = this.FindIdentitiesFromOutlookExpress();


                        comboBoxServerName.Items.Clear();
                        comboBoxServerName.Items.Add("Select One...");

                        // Mode 0 takes the client from the machine-wide default mail client
                        // setting instead of from the combo.
                        GetDefaultSelectedValues(0);
                        int iIndex = 0;
                        // FindString does a case-insensitive prefix search and returns -1 when
                        // nothing matches. Setting SelectedIndex raises
                        // comboBoxEmailClient_SelectedIndexChanged, which fills the lower combos.
                        iIndex = comboBoxEmailClient.FindString(m_ALDefaultSelection[0].ToString());
                        if (iIndex != -1)
                              comboBoxEmailClient.SelectedIndex = iIndex;
                        else
                              comboBoxEmailClient.SelectedIndex = 0;

                  }
                  catch (Exception)
                  {

                  }
            }

            #endregion
            #region Properties
            /// <summary>
            /// Server Info
            /// </summary>
            public string ServerInfoRetrieve
            {
                  get { return ServerInfo; }
                  set { ServerInfo = value; }
            }
            #endregion

            #region Methods
            /// <summary>
            /// GetDefaultSelectedValues: To Get the Default Selected Values for the ComboBoxes.
            /// </summary>
            private void GetDefaultSelectedValues(int iIndexChanged)
            {
                  // Mode 0 (constructor) reads the client from HKLM. Modes 1 (client changed) and
                  // 2 (profile/identity changed) use the selected client, and mode 2 also makes
                  // the detail readers use the selected profile or identity instead of the default
                  // one.
                  try
                  {
                        // Cleared first because the detail readers append to the list rather than
                        // writing fixed positions.
                        m_ALDefaultSelection.Clear();
                        string strSelectedEmailClient = "";
                        if (iIndexChanged == 0)
                        {
                              RegistryKey registryKey45 = Microsoft.Win32.Registry.LocalMachine;
                              RegistryKey registryKey46 = registryKey45.OpenSubKey("SOFTWARE\\Clients\\Mail");
                              // An empty value name reads the key's default value, whose text is
                              // then compared with the two supported client names; a missing key
                              // throws and lands in the catch below.
                              strSelectedEmailClient = (string)registryKey46.GetValue("");
                        }
                        else
                              strSelectedEmailClient = comboBoxEmailClient.SelectedItem.ToString();

                        // Only these two exact names have readers; any other client, including a
                        // null value, gets three blanks.
                        if (strSelectedEmailClient == "Microsoft Outlook")
                        {
                              GetMSOutlookDetails(iIndexChanged);
                        }
                        else if (strSelectedEmailClient == "Outlook Express")
                        {
                              GetOutlookExpressDetails(iIndexChanged);
                        }
                        else
                        {
                              m_ALDefaultSelection.Clear();
                              m_ALDefaultSelection.Add("");
                              m_ALDefaultSelection.Add("");
                              m_ALDefaultSelection.Add("");
                        }

                  }
                  catch (Exception)
                  {
                        // A reader that fails partway may leave one or two entries behind.
                        // Resetting to three blanks keeps indexes 0 to 2 valid for every caller.
                        m_ALDefaultSelection.Clear();
                        m_ALDefaultSelection.Add("");
                        m_ALDefaultSelection.Add("");
                        m_ALDefaultSelection.Add("");
                  }

            }

            /// <summary>
            /// GetMSOutlookDetails: To get the Default Selected Values for the Microsoft Outlook
            /// </summary>
            private void GetMSOutlookDetails(int iIndexChanged)
            {
                  // Appends the client, the profile and the SMTP server of the profile's default
                  // account. Any missing key or value throws here and is handled by the caller's
                  // catch.
                  string strValue = "";
                  m_ALDefaultSelection.Add("Microsoft Outlook");
                  RegistryKey registryKey5 = Microsoft.Win32.Registry.CurrentUser;
                  RegistryKey registryKey6 = registryKey5.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles");
                  // The profile defaults to the one named by DefaultProfile; mode 2 replaces it
                  // with the selected profile before any further key is opened.
                  strValue = (string)registryKey6.GetValue("DefaultProfile");
                  registryKey6.Close();

                  //FOR CHANGE IN PROFILE DROPDOWN
                  if (iIndexChanged == 2)
                        strValue = comboBoxProfileIdentity.SelectedItem.ToString();

                  m_ALDefaultSelection.Add(strValue);
                  registryKey6 = registryKey5.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles" + "\\" + strValue + "\\" + "9375CFF0413111d3B88A00104B2A6676");
                  // The first byte of this binary value is taken as the default account's number.
                  string strDefaultAccount = ((byte[])registryKey6.GetValue(@"{ED475418-B0D6-11D2-8C3B-00104B2A6676}"))[0].ToString();
                  registryKey6.Close();
                  int i = int.Parse(strDefaultAccount);
                  // A byte is 0 to 255, so its lowercase hex form has one or two digits and one of
                  // the two pads below always applies, giving eight digits: byte 5 gives
                  // "00000005" and byte 26 gives "0000001a".
                  string str = i.ToString("x");
                  string strhex = "";
                  if (str.Length == 1)
                        strhex = "0000000" + str;
                  if (str.Length == 2)
                        strhex = "000000" + str;

                  registryKey6 = registryKey5.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles" + "\\" + strValue.ToString() + "\\" + "9375CFF0413111d3B88A00104B2A6676" + "\\" + strhex);
                  // The server name is stored as bytes, so it goes through ConvertBinaryToString;
                  // a missing value adds a blank entry instead.
                  object strDefSMTPServerName = registryKey6.GetValue("SMTP Server");
                  registryKey6.Close();
                  if (strDefSMTPServerName != null)
                  {
                        strValue = ConvertBinaryToString(strDefSMTPServerName);
                        m_ALDefaultSelection.Add(strValue);
                  }
                  else
                        m_ALDefaultSelection.Add("");
            }


            /// <summary>
            /// GetOutlookExpressDetails : To Get Default Selected Values for the Outlook Express.
            /// </summary>
            private void GetOutlookExpressDetails(int iIndexChanged)
            {
                  // Appends the client, the identity's user name and the SMTP server of that
                  // identity's default mail account. Failures propagate to
                  // GetDefaultSelectedValues.
                  string strValue = "";
                  m_ALDefaultSelection.Add("Outlook Express");
                  RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
                  RegistryKey registryKey1 = registryKey.OpenSubKey("Identities");
                  RegistryKey registryKey2;

                  string strUserIdentity = "";
                  // In mode 2 the identity is found by comparing each subkey's Username with the
                  // selected text, and the first match wins.
                  if (iIndexChanged == 2)
                  {
                        foreach (string subKeyName1 in registryKey1.GetSubKeyNames())
                        {
                              registryKey2 = registryKey.OpenSubKey("Identities" + "\\" + subKeyName1);
                              string strIdentityName = (string)registryKey2.GetValue("Username");
                              registryKey2.Close();
                              if (strIdentityName == comboBoxProfileIdentity.SelectedItem.ToString())
                              {
                                    strUserIdentity = subKeyName1;
                                    break;
                              }
                        }
                  }
                  // When nothing matched, or in any other mode, it falls back to the "Start As"
                  // identity and then to "Last User ID".
                  if (strUserIdentity == "")
                  {
                        strUserIdentity = (string)registryKey1.GetValue("Start As");
                        if (strUserIdentity == null)
                              strUserIdentity = (string)registryKey1.GetValue("Last User ID");
                  }

                  registryKey1.Close();
                  registryKey1 = registryKey.OpenSubKey("Identities" + "\\" + strUserIdentity);
                  // The stored name is read from the chosen subkey, so the profile/identity combo
                  // can later be preselected by it.
                  m_ALDefaultSelection.Add((string)registryKey1.GetValue("Username"));
                  registryKey1.Close();
                  string str1 = "Identities" + "\\" + strUserIdentity + @"\Software\Microsoft\Internet Account Manager";
                  registryKey1 = registryKey.OpenSubKey(str1);
                  // An identity without its own account manager key uses the per-user key instead,
                  // and str1 keeps whichever path was opened so it can be extended below.
                  if (registryKey1 == null)
                  {
                        str1 = @"Software\Microsoft\Internet Account Manager";
                        registryKey1 = registryKey.OpenSubKey(str1);
                  }

                  strValue = (string)registryKey1.GetValue("Default Mail Account");
                  registryKey1.Close();
                  // The default account's subkey sits under Accounts, and its SMTP Server value is
                  // read as a string, with no byte conversion.
                  str1 = str1 + "\\" + @"Accounts\" + strValue;
                  registryKey1 = registryKey.OpenSubKey(str1);
                  strValue = (string)registryKey1.GetValue("SMTP Server");
                  registryKey1.Close();
                  if (strValue != null)
                        m_ALDefaultSelection.Add(strValue);
                  else
                        m_ALDefaultSelection.Add("");

            }


            /// <summary>
            /// FindProfileFromMSOutlook: To retrive the Microsoft Outlook Profiles
            /// </summary>
            private string[] FindProfileFromMSOutlook()
            {
                  // Each subkey of the Profiles key is one profile. The names are joined with
                  // commas and then split back into an array.
                  string[] strArrProfiles;
                  try
                  {
                        int count = 0;
                        RegistryKey registryKey72 = Microsoft.Win32.Registry.CurrentUser;
                        string registryPath = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles";
                        RegistryKey registryKey73 = registryKey72.OpenSubKey(registryPath);
                        string strProfileNames = string.Empty;
                        foreach (string strSubKeyName1 in registryKey73.GetSubKeyNames())
                        {
                              if (count != 0)
                                    strProfileNames = strProfileNames + ",";
                              strProfileNames = strProfileNames + strSubKeyName1;
                              count++;
                        }
                        // With no subkeys the joined text is empty, and the split yields a single
                        // empty name.
                        strArrProfiles = strProfileNames.Split(',');
                        registryKey73.Close();

                  }
                  catch
                  {
                        // A missing Profiles key makes OpenSubKey return null, so the enumeration
                        // throws and lands here. The user is told, and an empty array is returned,
                        // which the client handler then reports.
                        ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("No configured profile is found", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);
                        strArrProfiles = new string[0];
                  }

                  return strArrProfiles;
            }

            /// <summary>
            /// FindIdentitiesFromOutlookExpress : To retrieve the Outlook Express Identities
            /// </summary>
            private string[] FindIdentitiesFromOutlookExpress()
            {
                  // Builds the interleaved name/subkey array of identities; identities without a
                  // Username value are left out.
                  string[] strArrResults;

                  try
                  {
                        int count = 0;
                        RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
                        string str57 = "Identities";
                        RegistryKey registryKey1 = registryKey.OpenSubKey(str57);
                        string strIdentiyName = string.Empty;
                        foreach (string subKeyName1 in registryKey1.GetSubKeyNames())
                        {
                              str57 = "Identities" + "\\" + subKeyName1;
                              // Reuses the variable for each identity key. The subkey names were
                              // fetched before the loop began, so the enumeration is unaffected.
                              registryKey1 = registryKey.OpenSubKey(str57);
                              object value = registryKey1.GetValue("Username");
                              registryKey1.Close();
                              // Each identity with a name adds its name and then its subkey, giving
                              // "name,subkey,name,subkey" after the split. Callers rely on names
                              // at even positions and subkeys at odd positions.
                              if (value != null)
                              {
                                    if (count != 0)
                                          strIdentiyName = strIdentiyName + ",";
                                    strIdentiyName = strIdentiyName + value.ToString() + "," + subKeyName1;
                                    count++;
                              }
                        }
                        strArrResults = strIdentiyName.Split(',');

                  }
                  catch
                  {
                        // Reached when the Identities key is missing; the empty array makes the
                        // client handler report that no identity was found.
                        ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("No configured identity is found", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);

                        strArrResults = new string[0];
                  }
                  return strArrResults;
            }

            /// <summary>
            /// AccountConfiguredForOutlookExpress: To retrive the SMTP server configured in Outlook Express
            /// </summary>
            private string[] AccountConfiguredForOutlookExpress(string strSelectedIdentity)
            {

                  // Returns four strings per account for the identity whose subkey is given. It
                  // returns an empty array when no account has an SMTP Server value or when
                  // reading fails.
                  try
                  {
                        int count = 0;
                        RegistryKey registryKey1 = Microsoft.Win32.Registry.CurrentUser;
                        string str4;
                        string str5 = "Identities" + "\\" + strSelectedIdentity + @"\Software\Microsoft\Internet Account Manager";
                        RegistryKey registryKey2 = registryKey1.OpenSubKey(str5);
                        object value;
                        // Accounts live under the identity's own account manager key when it
                        // exists, otherwise under the per-user key.
                        if (registryKey2 == null)
                        {
                              str4 = @"Software\Microsoft\Internet Account Manager" + "\\" + @"Accounts";
                              value = localRegistry.GetRegistryValue(@"Software\Microsoft\Internet Account Manager", "Default Mail Account");
                        }
                        else
                        {
                              str4 = "Identities" + "\\" + strSelectedIdentity + @"\Software\Microsoft\Internet Account Manager" + "\\" + @"Accounts";
                              value = registryKey2.GetValue("Identities" + "\\" + strSelectedIdentity + @"\Software\Microsoft\Internet Account Manager", "Default Mail Account");
                        }

                        string strDefaultValue = string.Empty;
                        if (value != null)
                              strDefaultValue = value.ToString();
                        registryKey2 = registryKey1.OpenSubKey(str4);
                        string strSMTPServerName = string.Empty;
                        // Run a Foreach statement to cycle through each subkey.     
                        foreach (string subKeyName in registryKey2.GetSubKeyNames())
                        {
                              // The first pass keeps only the account subkeys that have an SMTP
                              // Server value.
                              string regKeyPath = str4 + "\\" + subKeyName;
                              object SMTPServerName = localRegistry.GetRegistryValue(regKeyPath, "SMTP Server");
                              if (SMTPServerName != null)
                              {
                                    if (count != 0)
                                          strSMTPServerName = strSMTPServerName + ",";
                                    strSMTPServerName = strSMTPServerName + subKeyName;
                                    count++;
                              }
                        }

                        // The second pass reads the kept accounts in order. With count 0 the
                        // result array is empty and the loop is skipped, which the caller reports
                        // as no account found.
                        string[] strArrSMTPAccountSubKeys = new string[count];
                        strArrSMTPAccountSubKeys = strSMTPServerName.Split(',');
                        // Account i occupies slots 4i to 4i+3 (server, sender address, port,
                        // secure flag), so account 2 uses slots 8 to 11.
                        string[] strArrResults = new string[count * 4];
                        for (int i = 0; i < count; i++)
                        {
                              string regKeyPath = str4 + "\\" + strArrSMTPAccountSubKeys[i];
                              object SMTPServerName = localRegistry.GetRegistryValue(regKeyPath, "SMTP Server");
                              strArrResults[(4 * i) + 0] = SMTPServerName.ToString();

                              object EmailAddress = localRegistry.GetRegistryValue(regKeyPath, "SMTP Email Address");
                              strArrResults[(4 * i) + 1] = System.Convert.ToString(EmailAddress);

                              // A missing port defaults to "25".
                              object	portNumber = localRegistry.GetRegistryValue(regKeyPath, "SMTP Port");
                              if (portNumber != null)
                                    strArrResults[(4 * i) + 2] = portNumber.ToString();
                              else
                                    strArrResults[(4 * i) + 2] = "25";

                              // A missing flag defaults to "0"; the server handler treats only "1"
                              // as SSL on.
                              object secure = localRegistry.GetRegistryValue(regKeyPath, "SMTP Secure Connection");
                              if (secure != null)
                                    strArrResults[(4 * i) + 3] = secure.ToString();
                              else
                                    strArrResults[(4 * i) + 3] = "0";

                        }



                        return strArrResults;
                  }

                  catch (Exception)
                  {
                        // Any exception while reading makes the whole call return an empty array. A
                        // missing sender address is left empty.
                        string[] strArrResults = new string[0];
                        return strArrResults;
                  }
            }

            /// <summary>
            /// AccountConfiguredForMSOutlook: To retrive the SMTP server configured in Microsoft Outlook
            /// </summary>
            private string[] AccountConfiguredForMSOutlook(string selectedProfile)
            {
                  // Uses the same four-slot layout as the Outlook Express reader, taken from the
                  // account subkeys of the named profile. It returns an empty array when no
                  // account has an SMTP Server value or any read fails.
                  try
                  {
                        RegistryKey registryKey2 = Microsoft.Win32.Registry.CurrentUser;
                        string str5 = "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles" + "\\" + selectedProfile + "\\" + "9375CFF0413111d3B88A00104B2A6676";
                        RegistryKey registryKey3 = registryKey2.OpenSubKey(str5);
                        int count = 0;
                        string strIdentityName = string.Empty;
                        foreach (string subKeyName in registryKey3.GetSubKeyNames())
                        {
                              string regKeyPath = str5 + "\\" + subKeyName;
                              object SMTPServerName = localRegistry.GetRegistryValue(regKeyPath, "SMTP Server");
                              if (SMTPServerName != null)
                              {
                                    if (count == 0)
                                    {
                                          strIdentityName = strIdentityName + subKeyName;
                                          count++;
                                    }
                                    else
                                    {
                                          strIdentityName = strIdentityName + ",";
                                          strIdentityName = strIdentityName + subKeyName;
                                          count++;
                                    }

                              }

                        }

                        // Accounts are reread in the order the first pass kept them, so slot 4i
                        // matches the i-th kept subkey.
                        string[] strArrOutlookSubKey = new string[count];
                        strArrOutlookSubKey = strIdentityName.Split(',');
                        string[] strArryResults = new string[count * 4];
                        for (int i = 0; i < count; i++)
                        {
                              string regKeyPath = str5 + "\\" + strArrOutlookSubKey[i];
                              object SMTPServerName = localRegistry.GetRegistryValue(regKeyPath, "SMTP Server");
                              object EmailAddress = localRegistry.GetRegistryValue(regKeyPath, "Email");
                              // Outlook keeps the server and address as bytes. A missing address
                              // becomes an empty string rather than being converted.
                              strArryResults[(4 * i) + 0] = ConvertBinaryToString(SMTPServerName);
                              strArryResults[(4 * i) + 1] = EmailAddress == null ? "" : ConvertBinaryToString(EmailAddress);

                              object portNumber = localRegistry.GetRegistryValue(regKeyPath, "SMTP Port");
                              // A missing port defaults to "25".
                              if (portNumber == null)
                                    strArryResults[(4 * i) + 2] = "25";
                              else
                                    strArryResults[(4 * i) + 2] = portNumber.ToString();

                              // A missing flag counts as "0"; otherwise the stored number is the flag.
                              object secure = localRegistry.GetRegistryValue(regKeyPath, "SMTP Use SSL");
                              if (secure == null)
                                    strArryResults[(4 * i) + 3] = System.Convert.ToString(0);
                              else
                                    strArryResults[(4 * i) + 3] = System.Convert.ToString(secure);

                        }
                        return strArryResults;
                  }
                  catch (Exception)
                  {

                  }
                  // Reached only through the catch; the empty array tells the profile handler that
                  // no account was found.
                  string[] strArr = new string[0];
                  return strArr;
            }

            /// <summary>
            /// Converts binary string to regular string
            /// </summary>
            private string ConvertBinaryToString(object objBinary)
            {
                  // Turns UTF-16 little-endian bytes into a string by keeping each non-zero byte.
                  // It scans at most 200 bytes and stops at the first pair of zero bytes.
                  int len = 200;
                  byte[] bBinaryData = new byte[len];
                  bBinaryData = (byte[])objBinary;

                  char[] cArrData = new char[len];
                  for (int j = 0; j <= len - 1; j++)
                  {
                        // Two zero bytes in a row mark the end of the text.
                        if ((bBinaryData[j] == 0) && (bBinaryData[(j + 1)] == 0))
                        {
                              break;
                        }
                        if ((bBinaryData[j] != 0))
                        {
                              // (j + 1) / 2 maps bytes 0 and 1 to character 0 and bytes 2 and 3 to
                              // character 1. For "ab" stored as 61 00 62 00 00 00, j = 0 writes
                              // 'a', j = 2 writes 'b', and j = 3 stops the loop.
                              cArrData[(j + 1) / 2] = ((char)(bBinaryData[j]));
                        }
                  }
                  string strConvertedData = new string(cArrData);
                  // Unused slots stay '\0' and are trimmed, so "ab" comes back without the other
                  // 198 slots.
                  string strConverted = strConvertedData.Trim('\0');
                  return strConverted;
            }
            #endregion



            #region Events
            /// <summary>
            /// comboBoxEmailClient index changed event: fills the profiles or identities of the selected email client.
            /// </summary>
            private void comboBoxEmailClient_SelectedIndexChanged(object sender, EventArgs e)
            {
                  // Resets both lower combos to a lone placeholder. Setting the profile combo's
                  // index fires its handler, which clears and disables the server combo.
                  string strLastIndexChange = "";
                  string strLastSecondIndexChange = "";
                  comboBoxProfileIdentity.Items.Clear();
                  comboBoxServerName.Items.Clear();
                  comboBoxServerName.Items.Add("Select One...");
                  comboBoxProfileIdentity.Items.Add("Select One...");
                  comboBoxProfileIdentity.SelectedIndex = 0;
                  comboBoxServerName.SelectedIndex = 0;
                  int iIndex = 0;
                  // For the placeholder client, both lower combos are disabled and the fields are
                  // cleared.
                  if (comboBoxEmailClient.SelectedItem.ToString() == "Select One...")
                  {
                        comboBoxServerName.Enabled = false;
                        comboBoxProfileIdentity.Enabled = false;
                        txtBoxPortNo.Text = string.Empty;
                        chkBoxSSL.Checked = false;
                        txtBoxFromAddress.Text = string.Empty;
                  }
                  else if (comboBoxEmailClient.SelectedItem.ToString() == "Microsoft Outlook")
                  {

                        // With no profiles, the message is shown and the handler stops, leaving
                        // only the placeholder to choose.
                        if (strArrProfiles.Length == 0)
                        {
                              ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("No Profile found for Microsoft Outlook", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);
                              return;
                        }
                        else
                        {

                              for (int i = 0; i < strArrProfiles.Length; i++)
                              {
                                    comboBoxProfileIdentity.Items.Add(strArrProfiles[i]);
                              }
                        }

                        txtBoxPortNo.Text = string.Empty;
                        chkBoxSSL.Checked = false;
                        comboBoxServerName.Enabled = false;
                        comboBoxProfileIdentity.Enabled = true;

                        if (strLastIndexChange != comboBoxEmailClient.SelectedItem.ToString())
                        {
                              // Reloads the registry defaults for this client, so index 1 names
                              // its default profile.
                              GetDefaultSelectedValues(1);
                              strLastIndexChange = comboBoxEmailClient.SelectedItem.ToString();
                        }

                        // Preselecting the default profile fires
                        // comboBoxProfileIdentity_SelectedIndexChanged, which lists that profile's
                        // servers. With no match, the placeholder stays selected.
                        iIndex = comboBoxProfileIdentity.FindString(m_ALDefaultSelection[1].ToString());
                        if (iIndex != -1)
                              comboBoxProfileIdentity.SelectedIndex = iIndex;
                  }
                  else if (comboBoxEmailClient.SelectedItem.ToString() == "Outlook Express")
                  {
                        if (strArrIdentities.Length == 0)
                        {
                              ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("No Identity found for Outlook Express", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);
                              return;
                        }
                        else
                        {
                              // Only the names at even positions are listed: 6 entries give 3
                              // names, from positions 0, 2 and 4. Combo index k later maps back to
                              // subkey position 2k - 1.
                              for (int i = 0; i < strArrIdentities.Length / 2; i++)
                              {
                                    comboBoxProfileIdentity.Items.Add(strArrIdentities[(i * 2) + 0]);
                              }

                        }
                        comboBoxServerName.Enabled = false;
                        comboBoxProfileIdentity.Enabled = true;
                        txtBoxPortNo.Text = string.Empty;
                        chkBoxSSL.Checked = false;
                        if (strLastSecondIndexChange != comboBoxEmailClient.SelectedItem.ToString())
                        {
                              GetDefaultSelectedValues(1);
                              strLastSecondIndexChange = comboBoxEmailClient.SelectedItem.ToString();
                        }
                        // Same preselection as for Outlook, matched by the identity's user name.
                        iIndex = comboBoxProfileIdentity.FindString(m_ALDefaultSelection[1].ToString());
                        if (iIndex != -1)
                              comboBoxProfileIdentity.SelectedIndex = iIndex;
                  }

            }

            /// <summary>
            /// comboBoxServerName_SelectedIndexChanged.
            /// </summary>
            private void comboBoxServerName_SelectedIndexChanged(object sender, EventArgs e)
            {
                  // Combo index k (1 or more) is account k - 1, whose slots are 4k - 4 to 4k - 1.
                  // For k = 2 that gives address 5, port 6 and flag 7.
                  if (comboBoxEmailClient.SelectedItem.ToString() == "Microsoft Outlook")
                  {
                        // Index 0 is the placeholder, so this path reads no array. The arrays may
                        // still be null when the combo is reset before any account list is loaded.
                        if (comboBoxServerName.SelectedIndex != 0)
                        {
                              txtBoxFromAddress.Text = m_strArrGetMSOutlookAccounts[(4 * comboBoxServerName.SelectedIndex) - 3];
                              txtBoxPortNo.Text = m_strArrGetMSOutlookAccounts[(4 * comboBoxServerName.SelectedIndex) - 2];
                              // Only the exact text "1" checks the SSL box.
                              if (m_strArrGetMSOutlookAccounts[(4 * comboBoxServerName.SelectedIndex) - 1] == "1")
                                    chkBoxSSL.Checked = true;
                              else
                                    chkBoxSSL.Checked = false;
                        }
                        else
                        {
                              txtBoxFromAddress.Text = string.Empty;
                              txtBoxPortNo.Text = string.Empty;
                              chkBoxSSL.Checked = false;
                        }
                  }
                  if (comboBoxEmailClient.SelectedItem.ToString() == "Outlook Express")
                  {
                        if (comboBoxServerName.SelectedIndex != 0)
                        {
                              txtBoxFromAddress.Text = m_strArrGetOutlookExpressAccounts[(4 * comboBoxServerName.SelectedIndex) - 3];
                              txtBoxPortNo.Text = m_strArrGetOutlookExpressAccounts[(4 * comboBoxServerName.SelectedIndex) - 2];
                              if (m_strArrGetOutlookExpressAccounts[(4 * comboBoxServerName.SelectedIndex) - 1] == "1")
                                    chkBoxSSL.Checked = true;
                              else
                                    chkBoxSSL.Checked = false;
                        }
                        else
                        {
                              txtBoxFromAddress.Text = string.Empty;
                        }

                  }
            }



            /// <summary>
            /// btnImport_click event: Stores the selected SMTP settings and closes the form.
            /// </summary>
            private void btnImport_Click(object sender, EventArgs e)
            {
                  // All three combos must be past their placeholder before anything is stored.
                  if (comboBoxEmailClient.SelectedItem.ToString() == "Select One..." || comboBoxServerName.SelectedItem.ToString() == "Select One..." || comboBoxProfileIdentity.SelectedItem.ToString() == "Select One...")
                  {
                        ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("Select client configuration before import", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);
                        return;
                  }

                  string strIMPEmailClient = comboBoxEmailClient.SelectedItem.ToString();
                  string strIMPSmtpServerName = comboBoxServerName.SelectedItem.ToString();
                  string strIMPProfileIdentityName = comboBoxProfileIdentity.SelectedItem.ToString();

                  // Without a port, only "server,address" is stored. Otherwise four
                  // comma-separated parts are stored, the last being "True" or "False" from the
                  // check box.
                  if (txtBoxPortNo.Text == string.Empty)
                  {
                        ServerInfoRetrieve = comboBoxServerName.SelectedItem.ToString() + "," + txtBoxFromAddress.Text;
                  }
                  else
                  {
                        ServerInfoRetrieve = comboBoxServerName.SelectedItem.ToString() + "," + txtBoxFromAddress.Text + "," + txtBoxPortNo.Text + "," + chkBoxSSL.Checked;
                  }
                   // Closing ends the dialog (disposing it from inside its own modal loop leaves
                   // the owner disabled under Mono). ServerInfoRetrieve is backed by a plain field
                   // and stays readable afterwards.
                   Close();
            }

            /// <summary>
            /// btncancel_Click event: Closes the Import SMTPsettings Smtp Setting Form.
            /// </summary>
            private void btnCancel_Click(object sender, EventArgs e)
            {
                  // Leaves ServerInfoRetrieve untouched.
                  this.Close();
            }

            /// <summary>
            /// Form load event.
            /// </summary>
            private void ImportSMTPSettings_Load(object sender, System.EventArgs e)
            {

            }

            /// <summary>
            /// comboBoxProfile identity is an index changed event to give the neccessary server informations.
            /// </summary>
            private void comboBoxProfileIdentity_SelectedIndexChanged(object sender, EventArgs e)
            {
                  // Rebuilds the server list for the chosen profile or identity. Resetting the
                  // server index fires comboBoxServerName_SelectedIndexChanged with the
                  // placeholder.
                  string strLastIndexChange = "";
                  string strLastSecondIndexChange = "";
                  comboBoxServerName.Items.Clear();
                  comboBoxServerName.Items.Add("Select One...");
                  comboBoxServerName.SelectedIndex = 0;
                  if (comboBoxProfileIdentity.SelectedItem.ToString() != "Select One...")
                  {
                        if (comboBoxEmailClient.SelectedItem.ToString() == "Microsoft Outlook")
                        {
                              string strProfileName = comboBoxProfileIdentity.SelectedItem.ToString();
                              // Loads the profile's accounts into the shared array that the server
                              // handler indexes.
                              m_strArrGetMSOutlookAccounts = this.AccountConfiguredForMSOutlook(strProfileName);
                              // When no account has a server, the message is shown and the handler
                              // returns before the server combo is enabled.
                              if (m_strArrGetMSOutlookAccounts.Length == 0)
                              {
                                    ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("No configured POP/SMTP account is found in Microsoft Outlook", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);
                                    return;
                              }
                              else
                              {
                                    // Server names are every fourth slot, starting at 0.
                                    for (int i = 0; i < m_strArrGetMSOutlookAccounts.Length / 4; i++)
                                          comboBoxServerName.Items.Add(m_strArrGetMSOutlookAccounts[(4 * i) + 0]);

                              }
                              if (strLastIndexChange != comboBoxProfileIdentity.SelectedItem.ToString())
                              {
                                    // Mode 2 reads the default account of the selected profile, so
                                    // index 2 names the server to preselect. Selecting it fires
                                    // the server handler, which fills address, port and SSL.
                                    GetDefaultSelectedValues(2);
                                    strLastIndexChange = comboBoxProfileIdentity.SelectedItem.ToString();
                              }

                              int iIndex = 0;

                              iIndex = comboBoxServerName.FindString(m_ALDefaultSelection[2].ToString());
                              if (iIndex != -1)
                                    comboBoxServerName.SelectedIndex = iIndex;

                        }

                        if (comboBoxEmailClient.SelectedItem.ToString() == "Outlook Express")
                        {
                              // Combo index k picks identity k - 1, whose subkey sits at position
                              // 2k - 1: index 1 reads position 1 and index 2 reads position 3.
                              string strSelectedIdentity = strArrIdentities[(2 * (comboBoxProfileIdentity.SelectedIndex)) - 1];

                              m_strArrGetOutlookExpressAccounts = AccountConfiguredForOutlookExpress(strSelectedIdentity);
                              if (m_strArrGetOutlookExpressAccounts.Length == 0)
                              {
                                    ELUSBRTMessageBox.CustomMessageBox.ShowCustomMessgeBox("No configured POP/SMTP account is found in Outlook Express", "TempElertUSB", ELUSBRTMessageBox.CustomMessageBox.CustomMessageBoxButtons.Ok);
                                    return;
                              }
                              else
                              {
                                    for (int i = 0; i < m_strArrGetOutlookExpressAccounts.Length / 4; i++)
                                    {
                                          comboBoxServerName.Items.Add(m_strArrGetOutlookExpressAccounts[(4 * i) + 0]);
                                    }

                              }

                              if (strLastSecondIndexChange != comboBoxProfileIdentity.SelectedItem.ToString())
                              {
                                    // Mode 2 finds the identity by its selected user name and
                                    // reads the server of its default account.
                                    GetDefaultSelectedValues(2);
                                    strLastSecondIndexChange = comboBoxProfileIdentity.SelectedItem.ToString();
                              }
                              int iIndex = 0;
                              iIndex = comboBoxServerName.FindString(m_ALDefaultSelection[2].ToString());
                              if (iIndex != -1)
                                    comboBoxServerName.SelectedIndex = iIndex;


                        }
                        // Enabled only once a real profile or identity with accounts is shown; a
                        // placeholder choice disables it.
                        comboBoxServerName.Enabled = true;
                  }
                  else
                        comboBoxServerName.Enabled = false;
            }
            #endregion
      }
}
