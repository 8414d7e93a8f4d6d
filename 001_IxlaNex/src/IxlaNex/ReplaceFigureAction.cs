using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for ReplaceFigureAction.
	/// </summary>
	public class ReplaceFigureAction
	{
		public static void ReplaceFigure(IStickman app)
		{
			if (app.SelectedFigure!=null)
			{
				StickmanListItem item=app.StickmanDocument.GetStickmanListItem(app.SelectedFigure);

				// take file from disk
				OpenFileDialog dlg=new OpenFileDialog();
				dlg.Filter=FileFilter.CARTOON_FIGURE_FILTER;
				string file=null;
				if (dlg.ShowDialog()==DialogResult.OK)
				{
					file=dlg.FileName;
				}
				if (file==null)
				{
					return;
				}

				bool localFile=false;
				if (file==null||file=="")
				{
					MessageBox.Show(Language.Stickman.THE_FILE_IS_NOT_ACCESSIBLE);
					return;
				}else
				{
					if (File.Exists(file))
					{
						localFile=true;
					}
				}

				UndoReplaceStickman undoItem=new UndoReplaceStickman(app,item.Filename,file);
				undoItem.Item=item;
#if !ENTERPRISE
				try
				{
#endif
					item.Doc.Copy();
					System.IO.MemoryStream stream=new System.IO.MemoryStream();
					System.IO.BinaryWriter writer=new System.IO.BinaryWriter(stream);
					item.Doc.Save(writer);
					writer.Flush();
					undoItem.Data=stream.GetBuffer();
					stream.Close();
					item.Doc.Clear();
					if (localFile)
					{
						if (file.EndsWith(".stk"))
						{
							item.Doc=new QuarinoDocument(item.Doc.TimeServer,item.Doc.Control,PivotLib.PivotReader.FromFile(file));
						}
						else
						{
							item.Doc.ReadFromFile(file);
						}
					}
					else
					{
						if (item.Filename.IndexOf(":\\")!=-1)
						{
							string packageName=file.Substring(0,file.IndexOf(":\\"));
							PackageReader r=new PackageReader(PackageManager.PackageFileName(packageName));
							string insidePackage=file.Substring((packageName.Length+2));

							System.IO.MemoryStream memStream=new System.IO.MemoryStream(r.DocBytes(insidePackage)); 
							System.IO.BinaryReader reader=new System.IO.BinaryReader(memStream);

							try 
							{
								item.Doc.Read(reader);
							} 
							finally 
							{
								if (reader!=null) 
								{
									reader.Close();
								}
								r.Close();
							}
						}
						else
						{
							item.Doc.ReadFromWeb("http://www.figures.example/lib4/"+file.Replace('\\','/').Replace(" ","%20"));
						}
					}

					// add utils variables
					Utils.AddUtilsToFigure(item.Doc);

					ArrayList removedPoints=new ArrayList();
					ArrayList addedPoints=new ArrayList();
					SortedList ctrlsToRemove=new SortedList();
					ControlPointCollection ptsCollections=ControlPointCollection.FromDocument(item.Doc);
					string[] paths=app.StickmanDocument.GetFrameManagers(STICKMAN_TOOL_TYPE.CONTROL_POINTS,item.Name);
					foreach (string path in paths)
					{
						ControlPointFrameManager currentManager=(ControlPointFrameManager)app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS,path,true);
						if (path.StartsWith(item.Name+"\\"))
						{
							ControlPointCollection col=ptsCollections.GetCollection(path.Substring(item.Name.Length+1));
							if (col!=null)
							{
								PointElement[] pts=col.GetPoints();

								// for every key frame
								foreach (KeyFrame kf in currentManager.KeyFrames)
								{
									ControlPointStateCollection ctrlCol=(ControlPointStateCollection)kf.Tag;

									// add not existing points to colections
									foreach (PointElement pt in pts)
									{
										IVariable variable=pt;
										string name=variable.Name;
										if (!ctrlCol.Contains(name))
										{
											ctrlCol.Add(name,pt.Pos);
											addedPoints.Add(new ControlPointValue(kf.Time,name,pt.Pos,path));
										}
									}

									// remove points which not exists in doc
									for (int i=ctrlCol.Count-1;i>=0;i--)
									{
										string name=ctrlCol.Key(i);
										IVariable variable=item.Doc.Calculator.Variable(name);
										if (variable==null)
										{
											removedPoints.Add(new ControlPointValue(kf.Time,name,ctrlCol.Item(name),path));
											ctrlCol.Remove(name);
										}
									}

									// schedule remove if all points removed from frame manager
									if (ctrlCol.Count==0&&!ctrlsToRemove.Contains(path))
									{
										ctrlsToRemove.Add(path,currentManager);
									}
								}
							}else
							{
								ctrlsToRemove.Add(path,currentManager);
							}
						}
					}

					// remove 
					foreach (System.Collections.DictionaryEntry de in ctrlsToRemove)
					{
						app.StickmanDocument.RemoveFrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS,(string)de.Key);
					}
					undoItem.ControlPointFrameManagersRemoved=ctrlsToRemove;
					undoItem.RemovedControlPointValues=removedPoints;
					undoItem.AddedControlPointValues=addedPoints;
					app.StickmanDocument.DrawOrderGraph.RefreshContainerBelongs(item.Name,item.Doc);

					// refresh instances
					app.ToolModeToolbar.RefreshFigure();

					// refresh control window
					item.Doc.RunExpressions=true;
					app.StickmanToolbar.PointControl.DisplayDocument(item.Doc);
					app.StickmanToolbar.SwitchControl.DisplayDocument(item.Doc);
					app.StickmanDocument.SetFrame(app.SelectedFrame);
					app.RefreshSelectedFigure();

					// add undo
					app.UndoManager.AddUndo(undoItem);
					item.Filename=file;

					MessageBox.Show(Language.Stickman.FIGURE_REPLACED);
#if !ENTERPRISE
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message,Language.Common.ERROR,MessageBoxButtons.OK,MessageBoxIcon.Error);
					undoItem.Undo();
				}
#endif
			}
		}
	}
}
