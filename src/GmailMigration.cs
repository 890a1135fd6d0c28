/*
 * Windows Forms dialog that uploads mail messages from archive entries or extracted files into an
 * IMAP account. On load, each entry of sourceFileListData is mapped to a mailbox by matching the
 * local part of its file name against MailBoxList, then shown in the list view. The import button
 * runs LoadData on a BackgroundWorker: for every checked folder of every source it builds a folder
 * path, creates that folder through CreateFolder, selects it, extracts each message with
 * OLMFileReader and appends it through ImportMailItems. CurrentSource, CurrentFolder and
 * prefixInbox are shared between these steps, and the worker reaches controls only through Invoke.
 * Callers set sourceFileListData, MailBoxList, tempPath, imap_client and SoftwareAs before the
 * form loads or imports.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Aspose;
using Aspose.Email;
using SevenZip;
using vsoftware_comman_api;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Microsoft.Exchange.WebServices.Data;
using BrightIdeasSoftware;

namespace PritaTra
{
	public class GmailMigration : Form
	{
		private ImageList imageList1;

		private Button button5;

		private Button buttonImport;

		private CheckBox checkBox1;

		private FastObjectListView objectListView1;

		private OLVColumn FilePath;

		private OLVColumn olvColumn2;

		private OLVColumn olvColumn1;

		private StatusStrip statusStrip1;

		private ToolStripStatusLabel toolStripStatusL1;

		private Label label5;

		private Label labelStatus;

		private ProgressBar progressBar1;

		public string SoftwareAs { get; set; }

		public string DestinationStoreName { get; set; }

		public string SourceOLMPath { get; set; }

		public List<clsFolderList> FolderList { get; set; }

		public List<OLMFolderInfo> olmfolderInfo { get; set; }

		public List<OLMFileInfo> olmfileInfo { get; set; }

		public SevenZipExtractor zipfile { get; set; }

		public List<sourceFileList> sourceFileListData { get; set; }

		public clsFolderList currentFolderInfo { get; set; }

		public List<string> MailBoxList { get; set; }

		public string usertype { get; set; }

		public string defaultusername { get; set; }

		public Product pd { get; set; }

		public string Plan { get; set; }

		public string tempPath { get; set; }

		public string errormessage { get; set; }

		public bool connecting_thread { get; set; }

		public ImapClient imap_client { get; set; }

		public bool IgnoreMetafile { get; set; }

		public string username { get; set; }

		public string password { get; set; }

		public string exchange_version { get; set; }

		public string domain_name { get; set; }

		/// <summary>
		/// Target folder for the current checked source folder, set by LoadData from
		/// InitFolderPathID; ImportToImapServer uploads nothing while it is null.
		/// </summary>
		private ImapFolderInfo CurrentFolder = null;

		private ImapFolderInfoCollection folderInfoColl = null;

		/// <summary>
		/// The source being imported; read by ImportMailItems to mark a failure and by
		/// getOLMCurrentFolderFileList to choose its file list.
		/// </summary>
		private sourceFileList CurrentSource = null;

		private PersonalStorage personalStorage = null;

		private Folder CurrentExchangeFolder = null;

		private OLMFileReader olmreader;

		private bool cancel_process = false;

		private string foldername = "";

		private string currentmailbox = "";

		private string pd_title = "Zimbra to PST Converter";

		/// <summary>
		/// Set by CreateFolder after a failed segment and never cleared here, so it holds for the
		/// rest of the form's life.
		/// </summary>
		private bool prefixInbox = false;

		private IContainer components;

		public GmailMigration()
		{
			InitializeComponent();
			// Sets the protocols for the whole process, not just this form's connections.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			Run();
		}

		public void Run()
		{
			// Adds a handler on the process-wide ServicePointManager each time this runs, so every
			// form instance adds one more.
			ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
		}

		/// <summary>
		/// Accepts a server certificate only when the SSL policy check reported no errors.
		/// </summary>
		public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		private void GmailMigration_Load(object sender, EventArgs e)
		{
			checkBox1.Enabled = true;
			olmreader = new OLMFileReader();
			olmreader.tempPath = tempPath;
			try
			{
				foreach (sourceFileList item in sourceFileListData)
				{
					item.Mailbox = "";
					if (!string.IsNullOrEmpty(item.Mailbox))
					{
						continue;
					}
					try
					{
						item.Status = "Pending";
						bool matched = false;
						string localPart = item.FileName;
						string[] fileNameParts = localPart.Split(new char[1] { '@' });
						if (fileNameParts.Count() > 1)
						{
							localPart = fileNameParts[0];
						}
						foreach (string mailBox in MailBoxList)
						{
							try
							{
								string mailBoxLocalPart = "";
								string[] mailBoxParts = mailBox.Split(new char[1] { '@' });
								if (mailBoxParts.Count() > 1)
								{
									mailBoxLocalPart = mailBoxParts[0];
								}
								if (localPart.ToLower() == mailBoxLocalPart.ToLower())
								{
									matched = true;
									item.Mailbox = mailBox;
									break;
								}
							}
							catch
							{
							}
						}
						if (!matched)
						{
							item.Mailbox = defaultusername;
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			objectListView1.AddObjects(sourceFileListData);
		}

		/// <summary>
		/// Same matching as the load handler, except that entries already mapped are kept and
		/// unmatched entries fall back to username instead of defaultusername.
		/// </summary>
		private void AutoMappingMailbox()
		{
			try
			{
				foreach (sourceFileList item in sourceFileListData)
				{
                    if (!string.IsNullOrEmpty(item.Mailbox))
					{
						continue;
					}
					try
					{
						bool matched = false;
						string localPart = item.FileName;
						string[] fileNameParts = localPart.Split(new char[1] { '@' });
						if (fileNameParts.Count() > 1)
						{
							localPart = fileNameParts[0];
						}
						foreach (string mailBox in MailBoxList)
						{
							try
							{
								string mailBoxLocalPart = "";
								string[] mailBoxParts = mailBox.Split(new char[1] { '@' });
								if (mailBoxParts.Count() > 1)
								{
									mailBoxLocalPart = mailBoxParts[0];
								}
								if (localPart.ToLower() == mailBoxLocalPart.ToLower())
								{
									matched = true;
									item.Mailbox = mailBox;
									break;
								}
							}
							catch
							{
							}
						}
						if (!matched)
						{
                            item.Mailbox = username;
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void button4_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Sets Checked on every descendant, depth first. The recursive result is checked after
		/// each child, but a leaf returns false and the loop ends with false, so the call visits
		/// the whole subtree.
		/// </summary>
		private bool CheckChildNodes(TreeNode node, bool ischecked)
		{
			if (node.Nodes.Count == 0)
			{
				return false;
			}
			foreach (TreeNode child in node.Nodes)
			{
				child.Checked = ischecked;
				if (CheckChildNodes(child, ischecked))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whatever the message class, the message goes to ImportMailItems, and only while a target
		/// folder has been set.
		/// </summary>
		private void ImportToImapServer(string itemType, MapiMessage message)
		{
			try
			{
				if (CurrentFolder != null)
				{
					try
					{
						if (itemType == "IPF.Note" || itemType == "IPM.Note")
						{
							ImportMailItems(message);
						}
						else
						{
							ImportMailItems(message);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch
			{
			}
		}

		private void ImportMailItems(MapiMessage message)
		{
			try
			{
				// The message is written to a temp .eml file because the append takes a file path.
				// It is uploaded into whichever IMAP folder is currently selected. A refused upload
				// marks the source "Failed"; the temp file is deleted either way.
				string emlPath = PathCombine(tempPath, "temp_" + GetFormNumber() + ".eml");
				// If saving fails, the outer catch skips the append and the delete, and the source
				// is not marked failed.
				message.Save(emlPath, SaveOptions.DefaultEml);
				try
				{
					if (imap_client.CurrentFolder != null && imap_client.CurrentFolder.Name != null)
					{
						// The append targets the client's selected folder, which LoadData selects
						// from CurrentFolder before importing.
						imap_client.AppendMessage(imap_client.CurrentFolder.Name, emlPath);
					}
				}
				catch (Exception)
				{
					// LoadData keeps "Failed" when the source finishes instead of overwriting it
					// with "Completed".
					CurrentSource.Status = "Failed";
				}
				File.Delete(emlPath);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Folds a new GUID's 16 bytes into one 32-bit value by XOR-ing its four words and returns
		/// it in hex without padding, e.g. "1A2B3C". It is used to give each temporary .eml file a
		/// fresh name.
		/// </summary>
		public string GetFormNumber()
		{
			byte[] byteArray = Guid.NewGuid().ToByteArray();
			uint folded = BitConverter.ToUInt32(byteArray, 0) ^ BitConverter.ToUInt32(byteArray, 4) ^ BitConverter.ToUInt32(byteArray, 8) ^ BitConverter.ToUInt32(byteArray, 12);
			return folded.ToString("X");
		}

		private ImapFolderInfo CreateFolder(string folderPath, string FolderType)
		{
			try
			{
                int exceptionCount = 0;
                // Only the exact uppercase "INBOX" is rewritten; other spellings pass through
                // unchanged.
                folderPath = folderPath.Replace("INBOX", "Inbox");
                string sourcePath = folderPath;
                ImapFolderInfo folderInfo = null;
                string folderLink = "";
                bool retry = true;
                // Any failure while creating a path segment sets prefixInbox and restarts the
                // whole path under Inbox. prefixInbox is a field, so every later folder in the run
                // is also nested under Inbox. After five failures, later failures no longer
                // restart the loop, and a segment that could not be created is left out.
                while (retry)
                {
                    retry = false;
                    if (prefixInbox)
                    {
                        folderPath = "Inbox\\" + sourcePath;
                    }
                    // Where "/" is not the platform's path separator, a "/" is turned into a
                    // space before splitting, so it stays part of the folder name instead of
                    // creating a new level. Brackets are dropped from names.
                    if (Path.DirectorySeparatorChar != '/')
                        folderPath = folderPath.Replace("/", " ");
                    folderPath = folderPath.Replace("[", "");
                    folderPath = folderPath.Replace("]", "");
                    folderLink = "";
                    try
                    {
                        string[] segments = folderPath.Split(new string[]
                        {
                            "\\",
                            "/"
                        }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < segments.Length; i++)
                        {
                            try
                            {
                                string segment = segments[i];

                                if (!string.IsNullOrEmpty(segment))
                                {
                                    // Parents are created before children. Each segment is joined
                                    // to the previous one with the server's delimiter, so a path
                                    // like "Inbox\Work" becomes "Inbox" and then "Inbox" +
                                    // delimiter + "Work". A segment joins folderLink once it
                                    // exists.
                                    if (!imap_client.ExistFolder(folderLink + segment))
                                    {
                                        imap_client.CreateFolder(folderLink + segment);
                                    }

                                    folderLink += segment + imap_client.Delimiter;
                                }
                            }
                            catch (Exception)
                            {
                                exceptionCount++;
                                if (exceptionCount <= 5)
                                {
                                    prefixInbox = true;
                                    retry = true;
                                    break;
                                }
                            }
                        }

                    }
                    catch
                    {
                    }
                }
                // Drops the trailing delimiter added after the last segment. If no segment was
                // created, folderLink is empty, Substring throws and the method returns null.
                folderPath = folderLink.Substring(0, folderLink.Length - 1);

                if (imap_client.ExistFolder(folderPath))
                {
                    folderInfo = imap_client.GetFolderInfo(folderPath);
                }
                else
                {
                    imap_client.CreateFolder(folderPath);
                    folderInfo = imap_client.GetFolderInfo(folderPath);
                }

                return folderInfo;
            }
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// When CreateFolder returns null or throws, falls back to the folder named exactly "Inbox"
		/// in folderInfoColl. The result stays null if that collection is unset or has no such
		/// folder.
		/// </summary>
		private ImapFolderInfo InitFolderPathID(string folderpath, string folderType)
		{
			ImapFolderInfo result = null;
			try
			{
				result = CreateFolder(folderpath, folderType);
				if (result == null && folderInfoColl != null)
				{
					foreach (ImapFolderInfo item in folderInfoColl)
					{
						if (item.Name == "Inbox")
						{
							result = item;
							break;
						}
					}
				}
				return result;
			}
			catch (Exception)
			{
				if (folderInfoColl != null)
				{
					foreach (ImapFolderInfo item in folderInfoColl)
					{
						if (item.Name == "Inbox")
						{
							result = item;
							break;
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Splits append on both separators and adds each non-empty part with Path.Combine, so a
		/// leading or doubled separator cannot make the result rooted. Example: ("C:\tmp",
		/// "/a//b\c") gives "C:\tmp\a\b\c". An empty append returns sourcePath unchanged.
		/// </summary>
		private string PathCombine(string sourcePath, string append)
		{
			if (!string.IsNullOrEmpty(append))
			{
				string[] parts = append.Split(new string[2] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < parts.Length; i++)
				{
					string part = parts[i];
					if (!string.IsNullOrEmpty(part))
					{
						sourcePath = Path.Combine(sourcePath, part);
					}
				}
			}
			return sourcePath;
		}

		/// <summary>
		/// Removes the store-root names, then keeps what follows the first "IPM_SUBTREE". Example:
		/// "Top of Information Store\IPM_SUBTREE\Inbox" becomes "\IPM_SUBTREE\Inbox", which splits
		/// into "\" and "\Inbox"; the first piece is dropped, giving "\Inbox\" and then "\Inbox".
		/// When the split gives only one piece, the result is empty and the trailing-slash check
		/// throws inside its own catch.
		/// </summary>
		private string getFolderPath(string folderPath)
		{
			try
			{
				folderPath = folderPath.Replace("Top of Personal Folders", "");
				folderPath = folderPath.Replace("Top of Information Store", "");
				if (folderPath.Contains("IPM_SUBTREE"))
				{
					string[] parts = folderPath.Split(new string[1] { "IPM_SUBTREE" }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Count() > 0)
					{
						int index = 0;
						string subtreePath = "";
						foreach (string part in parts)
						{
							if (index > 0)
							{
								subtreePath = subtreePath + part + "\\";
							}
							index++;
						}
						folderPath = subtreePath;
						try
						{
							if (folderPath.Substring(folderPath.Length - 1, 1) == "\\")
							{
								folderPath = folderPath.Substring(0, folderPath.Length - 1);
							}
						}
						catch
						{
						}
					}
				}
				return folderPath;
			}
			catch
			{
				return folderPath;
			}
		}

		private bool IsValidEmail(string email)
		{
			try
			{
				System.Net.Mail.MailAddress mailAddress = new System.Net.Mail.MailAddress(email);
				return mailAddress.Address == email;
			}
			catch
			{
				return false;
			}
		}

		private bool IsBetween(DateTime toTest, DateTime start, DateTime end)
		{
			// Both bounds are exclusive: a time equal to start or end is not between them.
			return start < toTest && toTest < end;
		}

		/// <summary>
		/// Collects the current source's files whose FolderPath equals folderpath. The
		/// folder-selection and file-to-folder options fill FilePath with a file on disk, while the
		/// other options fill entry with an archive entry. When IgnoreMetafile is set, names
		/// containing ".meta" are kept only if they also contain "calendar" or "contacts"
		/// (case-insensitive).
		/// </summary>
		private List<xFileInfo> getOLMCurrentFolderFileList(string folderpath)
		{
			List<xFileInfo> list = new List<xFileInfo>();
			foreach (OLMFileInfo item in CurrentSource.olmfileInfo)
			{
				xFileInfo fileInfo = new xFileInfo();
				if (CurrentSource.isFolderSelectionOption || CurrentSource.isFiletoFolderOption)
				{
					if (folderpath == item.FolderPath)
					{
						if (item.FullFilePath.ToLower().Contains(".meta") && IgnoreMetafile)
						{
							if (item.FullFilePath.ToLower().Contains("calendar"))
							{
								fileInfo.FilePath = item.FullFilePath;
								list.Add(fileInfo);
							}
							else if (item.FullFilePath.ToLower().Contains("contacts"))
							{
								fileInfo.FilePath = item.FullFilePath;
								list.Add(fileInfo);
							}
						}
						else
						{
							fileInfo.FilePath = item.FullFilePath;
							list.Add(fileInfo);
						}
					}
				}
				else if (folderpath == item.FolderPath)
				{
					if (item.entry.FileName.ToLower().Contains(".meta") && IgnoreMetafile)
					{
						if (item.entry.FileName.ToLower().Contains("calendar"))
						{
							fileInfo.entry = item.entry;
							list.Add(fileInfo);
						}
						else if (item.entry.FileName.ToLower().Contains("contacts"))
						{
							fileInfo.entry = item.entry;
							list.Add(fileInfo);
						}
					}
					else
					{
						fileInfo.entry = item.entry;
						list.Add(fileInfo);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Pre-order walk that also descends under unchecked nodes, so a checked child of an
		/// unchecked parent is still found.
		/// </summary>
		private void FindCheckedNodes(List<TreeNode> checked_nodes, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Checked)
				{
					checked_nodes.Add(node);
				}
				FindCheckedNodes(checked_nodes, node.Nodes);
			}
		}

		private List<TreeNode> CheckedNodes(TreeView trv)
		{
			List<TreeNode> list = new List<TreeNode>();
			FindCheckedNodes(list, trv.Nodes);
			return list;
		}

		/// <summary>
		/// Runs on a worker thread, so each control change is made through Invoke when required.
		/// Sources are processed in list order and their status goes from "In Progress" to
		/// "Completed" unless a message upload failed.
		/// </summary>
		private void LoadData(object sender, DoWorkEventArgs doWorkEventArgs)
		{
			if (sourceFileListData.Count > 0)
			{
				if (buttonImport.InvokeRequired)
				{
					buttonImport.Invoke((MethodInvoker)delegate
					{
						buttonImport.Text = "Importing...";
						buttonImport.Enabled = false;
						objectListView1.Enabled = false;
						checkBox1.Enabled = false;
					});
				}
				else
				{
					checkBox1.Enabled = false;
					buttonImport.Text = "Importing...";
					buttonImport.Enabled = false;
					objectListView1.Enabled = false;
				}
				foreach (sourceFileList source in sourceFileListData)
				{
					// The shared reader is pointed at this source's folders and archive before any
					// of its folders are read.
					olmreader.olmfolderInfo = source.olmfolderInfo;
					olmreader.zipfile = source.zipfile;
					olmreader.IgnoreMetafile = IgnoreMetafile;
					CurrentSource = source;
					string archiveName = Path.GetFileName(source.FilePath);
					archiveName = archiveName.Replace(".tgz", "");
					archiveName = archiveName.Replace(".TGZ", "");
					currentmailbox = source.Mailbox;
					source.Status = "In Progress";
					if (CurrentSource == null)
					{
						continue;
					}
					foreach (OLMFolderInfo olmFolderInfo in CurrentSource.olmfolderInfo)
					{
						try
						{
							if (buttonImport.InvokeRequired)
							{
								buttonImport.Invoke((MethodInvoker)delegate
								{
									DisplayMessage("Please wait.. Loading Information");
								});
							}
							else
							{
								DisplayMessage("Please wait.. Loading Information");
							}
							// Only folders whose tree node is checked are imported; folders
							// without a node are skipped.
							if (olmFolderInfo.TreeNode == null || !olmFolderInfo.TreeNode.Checked)
							{
								continue;
							}
							try
							{
								string folderPath;
								if (!olmreader.isFolderSelectionOption)
								{
									folderPath = ((!checkBox1.Checked) ? PathCombine(archiveName, olmFolderInfo.FolderTreePath) : olmFolderInfo.FolderTreePath);
								}
								else
								{
									folderPath = olmFolderInfo.FolderTreePath;
								}
								if (!string.IsNullOrEmpty(source.FilePath))
								{
									folderPath = folderPath.Replace(source.FilePath, "");
								}
								if (!string.IsNullOrEmpty(source.ExtractedTARPath))
								{
									folderPath = folderPath.Replace(source.ExtractedTARPath, "");
								}
								if (!string.IsNullOrEmpty(source.ExtractedTGZPath))
								{
									folderPath = folderPath.Replace(source.ExtractedTGZPath, "");
								}
								if (string.IsNullOrEmpty(folderPath))
								{
									folderPath = "Inbox";
								}
								// Keeps only the text between the first and second colon, e.g.
								// "C:\exp\Inbox" becomes "\exp\Inbox".
								if (folderPath.Contains(":"))
								{
									string[] parts = folderPath.Split(new char[1] { ':' });
									folderPath = parts[1];
								}
								CurrentFolder = InitFolderPathID(folderPath, "");
								if (CurrentFolder != null)
								{
									if (CurrentFolder != null)
									{
										try
										{
											imap_client.SelectFolder(CurrentFolder.Name);
											// Folders are subscribed so they are listed in clients
											// that show only subscribed folders; select or
											// subscribe errors are ignored.
											imap_client.SubscribeFolder(imap_client.CurrentFolder.Name);
										}
										catch (Exception)
										{
										}
									}
									foldername = olmFolderInfo.FolderPath;
									List<xFileInfo> fileList = getOLMCurrentFolderFileList(foldername);
									olmreader.tempPath = tempPath;
									// Archive sources are extracted folder by folder into
									// tempPath, after the preview directory from earlier runs has
									// been deleted.
									if (!CurrentSource.isFolderSelectionOption && !CurrentSource.isFiletoFolderOption)
									{
										string previewPath = PathCombine(tempPath, "MessagePrivew");
										if (Directory.Exists(previewPath))
										{
											try
											{
												DirectoryInfo directoryInfo = new DirectoryInfo(previewPath);
												olmreader.RecursiveDelete(directoryInfo);
											}
											catch
											{
											}
										}
										olmreader.ExtractZimbraFileList(fileList);
									}
									try
									{
										if (buttonImport.InvokeRequired)
										{
											buttonImport.Invoke((MethodInvoker)delegate
											{
												DisplayMessage("Loading Message Folder : ( " + folderPath + " )");
												objectListView1.RefreshObject(source);
												// The progress bar is sized per folder, so it
												// restarts for each folder.
												progressBar1.Maximum = fileList.Count();
												toolStripStatusL1.Text = folderPath;
											});
										}
										else
										{
											DisplayMessage("Loading Message Folder : ( " + folderPath + " )");
											objectListView1.RefreshObject(source);
											progressBar1.Maximum = fileList.Count();
											toolStripStatusL1.Text = folderPath;
										}
										int num = 0;
										int counter = fileList.Count();
										foreach (xFileInfo item in fileList)
										{
											try
											{
												if (imap_client.CurrentFolder == null)
												{
													imap_client.SelectFolder(CurrentFolder.Name);
												}
											}
											catch (Exception)
											{
											}
											SevenZip.ArchiveFileInfo entry = item.entry;
											string fileName = "";
											MapiMessage mapiMessage = null;
											if (CurrentSource.isFolderSelectionOption || CurrentSource.isFiletoFolderOption)
											{
												mapiMessage = olmreader.ExtractZimbraMessage(item.FilePath, out fileName);
												fileName = item.FilePath;
											}
											else
											{
												mapiMessage = olmreader.ExtractZimbraMessage(entry, entry.FileName, out fileName);
											}
											if (mapiMessage == null)
											{
												continue;
											}
											// Unless SoftwareAs is "full", at most 30 messages are
											// imported per folder: num counts imports, and after
											// the 30th the next extracted message ends the loop.
											// Messages that fail to extract are not counted.
											if (SoftwareAs.ToLower() != "full" && num > 29)
											{
												break;
											}
											ImportToImapServer(mapiMessage.MessageClass, mapiMessage);
											int num2 = num;
											num = num2 + 1;
											if (buttonImport.InvokeRequired)
											{
												buttonImport.Invoke((MethodInvoker)delegate
												{
													try
													{
														// Invoke waits for the UI thread, so num here is the
														// count just reached.
														progressBar1.Value = num;
														if (mapiMessage.Subject != null)
														{
															DisplayMessage("Import Message : " + num + "/" + counter + " : ( " + mapiMessage.Subject + " )");
														}
													}
													catch
													{
													}
												});
											}
											else
											{
												try
												{
													if (mapiMessage.Subject != null)
													{
														DisplayMessage("Import Message : " + num + "/" + counter + " :  ( " + mapiMessage.Subject + " )");
													}
												}
												catch
												{
												}
											}
										}
									}
									catch
									{
									}
								}
							}
							catch
							{
							}
						}
						catch
						{
						}
					}
					// Marked completed unless a message upload failed; folder errors are
					// swallowed above.
					if (source.Status != "Failed")
					{
						source.Status = "Completed";
					}
				}
				// Restores the controls and leaves the button reading "Completed", which makes its
				// next click close the form.
				if (buttonImport.InvokeRequired)
				{
					buttonImport.Invoke((MethodInvoker)delegate
					{
						checkBox1.Enabled = true;
						buttonImport.Enabled = true;
						objectListView1.Enabled = true;
						progressBar1.Value = 0;
						buttonImport.Text = "Completed";
						DisplayMessage(sourceFileListData.Any(s => s.Status == "Failed") ? "Saving process has been completed with errors" : "Saving process has been completed successfully");
					});
				}
				else
				{
					checkBox1.Enabled = true;
					buttonImport.Enabled = true;
					progressBar1.Value = 0;
					buttonImport.Text = "Completed";
					objectListView1.Enabled = true;
				}
			}
			if (cancel_process)
			{
				if (buttonImport.InvokeRequired)
				{
					buttonImport.Invoke((MethodInvoker)delegate
					{
						Close();
					});
				}
				else
				{
					Close();
				}
			}
			else
			{
				MessageBox.Show("File Conversion process has been completed", pd.pd_title);
			}
		}

		/// <summary>
		/// Text longer than 120 characters is cut to its first 119; a 120-character message is
		/// shown whole.
		/// </summary>
		private void DisplayMessage(string message)
		{
			if (buttonImport.InvokeRequired)
			{
				buttonImport.Invoke((MethodInvoker)delegate
				{
					if (message != null)
					{
						if (message.Length > 120)
						{
							message = message.Substring(0, 119);
						}
						labelStatus.Text = message;
						labelStatus.Refresh();
					}
				});
			}
			else if (message != null)
			{
				if (message.Length > 120)
				{
					message = message.Substring(0, 119);
				}
				labelStatus.Text = message;
				labelStatus.Refresh();
			}
		}

		private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (e.Node.Checked)
			{
				CheckChildNodes(e.Node, ischecked: true);
			}
			else
			{
				CheckChildNodes(e.Node, ischecked: false);
			}
		}

		private void button5_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Does nothing when no mailboxes are known. Every entry with that FilePath is remapped and
		/// redrawn, so duplicates all change.
		/// </summary>
		public void ChangeMappingField(string source, string destination)
		{
			if (MailBoxList.Count <= 0)
			{
				return;
			}
			foreach (sourceFileList item in sourceFileListData)
			{
                if (item.FilePath == source)
				{
					item.Mailbox = destination;
					objectListView1.RefreshObject(item);
				}
			}
		}

		/// <summary>
		/// Returns the first entry with a matching FilePath, or a new empty sourceFileList when
		/// none matches, so callers do not get null.
		/// </summary>
		public sourceFileList getSourceFileNode(string filepath)
		{
			sourceFileList result = new sourceFileList();
			foreach (sourceFileList item in sourceFileListData)
			{
				try
				{
					if (item.FilePath == filepath)
					{
						result = item;
						break;
					}
				}
				catch
				{
				}
			}
			return result;
		}

		private void buttonImport_Click(object sender, EventArgs e)
		{
			// The button caption doubles as the form's state: after an import finishes, the same
			// button closes the dialog.
			if (buttonImport.Text == "Completed")
			{
				Close();
				return;
			}
			toolStripStatusL1.Text = "Please wait saving process has been started...";
			// A new worker is created on each click; LoadData disables the button only when there
			// is at least one source.
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += LoadData;
			backgroundWorker.RunWorkerAsync();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list view columns are bound by AspectName to the FilePath, Mailbox and Status
		/// members of each sourceFileList, so RefreshObject shows changes to those members.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GmailMigration));
			imageList1 = new System.Windows.Forms.ImageList(components);
			checkBox1 = new System.Windows.Forms.CheckBox();
			button5 = new System.Windows.Forms.Button();
			buttonImport = new System.Windows.Forms.Button();
			objectListView1 = new BrightIdeasSoftware.FastObjectListView();
			FilePath = new BrightIdeasSoftware.OLVColumn();
			olvColumn2 = new BrightIdeasSoftware.OLVColumn();
			olvColumn1 = new BrightIdeasSoftware.OLVColumn();
			statusStrip1 = new System.Windows.Forms.StatusStrip();
			toolStripStatusL1 = new System.Windows.Forms.ToolStripStatusLabel();
			label5 = new System.Windows.Forms.Label();
			progressBar1 = new System.Windows.Forms.ProgressBar();
			labelStatus = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)objectListView1).BeginInit();
			statusStrip1.SuspendLayout();
			SuspendLayout();
			// 
			// imageList1
			// 
			imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			imageList1.TransparentColor = System.Drawing.Color.Transparent;
			imageList1.Images.SetKeyName(0, "icon.png");
			imageList1.Images.SetKeyName(1, "CALENDAR.ico");
			imageList1.Images.SetKeyName(2, "CONTACTS.ico");
			imageList1.Images.SetKeyName(3, "DELETED.ico");
			imageList1.Images.SetKeyName(4, "DRAFT.ico");
			imageList1.Images.SetKeyName(5, "INBOX.ico");
			imageList1.Images.SetKeyName(6, "JOURNAL.ico");
			imageList1.Images.SetKeyName(7, "JUNKMAIL.ico");
			imageList1.Images.SetKeyName(8, "NOTES.ico");
			imageList1.Images.SetKeyName(9, "TASK.ico");
			imageList1.Images.SetKeyName(10, "personal.ico");
			// 
			// checkBox1
			// 
			checkBox1.AutoSize = true;
			checkBox1.Checked = true;
			checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			checkBox1.Location = new System.Drawing.Point(9, 209);
			checkBox1.Name = "checkBox1";
			checkBox1.Size = new System.Drawing.Size(139, 17);
			checkBox1.TabIndex = 9;
			checkBox1.Text = "Migrate on Root Folders";
			checkBox1.UseVisualStyleBackColor = true;
			// 
			// button5
			// 
			button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			button5.Location = new System.Drawing.Point(326, 285);
			button5.Name = "button5";
			button5.Size = new System.Drawing.Size(145, 35);
			button5.TabIndex = 11;
			button5.Text = "Cancel";
			button5.UseVisualStyleBackColor = true;
			button5.Click += button5_Click;
			// 
			// buttonImport
			// 
			buttonImport.BackColor = System.Drawing.Color.FromArgb(51, 60, 128);
			buttonImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonImport.ForeColor = System.Drawing.Color.White;
			buttonImport.Location = new System.Drawing.Point(165, 285);
			buttonImport.Name = "buttonImport";
			buttonImport.Size = new System.Drawing.Size(155, 35);
			buttonImport.TabIndex = 10;
			buttonImport.Text = "Import Now";
			buttonImport.UseVisualStyleBackColor = false;
			buttonImport.Click += buttonImport_Click;
			// 
			// objectListView1
			// 
			objectListView1.AllColumns.Add(FilePath);
			objectListView1.AllColumns.Add(olvColumn2);
			objectListView1.AllColumns.Add(olvColumn1);
			objectListView1.AllowColumnReorder = true;
			objectListView1.AllowDrop = true;
			objectListView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { FilePath, olvColumn2, olvColumn1 });
			objectListView1.Cursor = System.Windows.Forms.Cursors.Default;
			objectListView1.FullRowSelect = true;
			objectListView1.GridLines = true;
			objectListView1.HeaderWordWrap = true;
			objectListView1.HideSelection = false;
			objectListView1.IncludeColumnHeadersInCopy = true;
			objectListView1.Location = new System.Drawing.Point(9, 49);
			objectListView1.Name = "objectListView1";
			objectListView1.RowHeight = 20;
			objectListView1.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.Submenu;
			objectListView1.ShowGroups = false;
			objectListView1.ShowImagesOnSubItems = true;
			objectListView1.Size = new System.Drawing.Size(574, 154);
			objectListView1.TabIndex = 8;
			objectListView1.UseCompatibleStateImageBehavior = false;
			objectListView1.UseSubItemCheckBoxes = true;
			objectListView1.View = System.Windows.Forms.View.Details;
			objectListView1.VirtualMode = true;
			// 
			// FilePath
			// 
			FilePath.AspectName = "FilePath";
			FilePath.CellPadding = null;
			FilePath.Text = "File Path";
			FilePath.Width = 201;
			// 
			// olvColumn2
			// 
			olvColumn2.AspectName = "Mailbox";
			olvColumn2.CellPadding = null;
			olvColumn2.Text = "Exchange Mailbox";
			olvColumn2.Width = 168;
			// 
			// olvColumn1
			// 
			olvColumn1.AspectName = "Status";
			olvColumn1.CellPadding = null;
			olvColumn1.Text = "Status";
			olvColumn1.Width = 80;
			// 
			// statusStrip1
			// 
			statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
			statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripStatusL1 });
			statusStrip1.Location = new System.Drawing.Point(0, 337);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.Size = new System.Drawing.Size(595, 22);
			statusStrip1.TabIndex = 26;
			statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusL1
			// 
			toolStripStatusL1.BackColor = System.Drawing.Color.Transparent;
			toolStripStatusL1.Name = "toolStripStatusL1";
			toolStripStatusL1.Size = new System.Drawing.Size(87, 17);
			toolStripStatusL1.Text = "----------------";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(12, 18);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(306, 13);
			label5.TabIndex = 27;
			label5.Text = "Email Migration for Gmail, Outlook.com or Others IMAP Account";
			// 
			// progressBar1
			// 
			progressBar1.Location = new System.Drawing.Point(5, 260);
			progressBar1.Name = "progressBar1";
			progressBar1.Size = new System.Drawing.Size(578, 10);
			progressBar1.TabIndex = 29;
			// 
			// labelStatus
			// 
			labelStatus.AutoSize = true;
			labelStatus.Location = new System.Drawing.Point(6, 229);
			labelStatus.Name = "labelStatus";
			labelStatus.Size = new System.Drawing.Size(67, 13);
			labelStatus.TabIndex = 28;
			labelStatus.Text = "--------------------";
			// 
			// GmailMigration
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			ClientSize = new System.Drawing.Size(595, 359);
			Controls.Add(progressBar1);
			Controls.Add(labelStatus);
			Controls.Add(label5);
			Controls.Add(checkBox1);
			Controls.Add(objectListView1);
			Controls.Add(statusStrip1);
			Controls.Add(button5);
			Controls.Add(buttonImport);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "GmailMigration";
			Text = "Email Migration for Gmail, Outlook.com or Others IMAP Account";
			Load += GmailMigration_Load;
			((System.ComponentModel.ISupportInitialize)objectListView1).EndInit();
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
