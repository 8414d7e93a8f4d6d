/*
 * Lets the user pick a sound file and offers to convert it to WAV when it is not 8- or 16-bit PCM
 * WAV with at most two channels. The file is then registered as a sound list item with its own
 * SoundTrackManager under a generated unique name. The sound list is refreshed and selects the new
 * item, and an AddSoundSubUndo inside an UndoSubUndoListAction goes to the undo manager.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SoundLib;
using UndoHandling;
using static IxlaNex.Language;

namespace IxlaNex
{
	
	public class AddSoundAction
	{	
		public static void AddSound(IStickman app)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Sound|*.wav;*.mp3;*.m4a;*.ogg;*.mp4;*.rm;*.wma;*.aif;*.au;*.aac;*.ra|Wav (*.wav)|*.wav";
			
			
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				StickmanDocument doc = app.StickmanDocument;
				
				// selectedSound is taken before the sound is added, and prevSelectedSound after
				// it. The two are passed to AddSoundSubUndo in that order.
				SelectedSoundView selectedSound = new SelectedSoundView(app);
				
				SoundListItem item = new SoundListItem();
    		item.Filename = dlg.FileName;
    		
    		WaveStream stream = null;    		
    		        		
    		try
    		{
    		  // isMp3 is true only for names ending in ".wav", and only those files are opened as
    		  // a WaveStream. Every other file goes straight to the conversion prompt.
    		  bool isMp3 = dlg.FileName.ToLower().EndsWith (".wav");
    		  
    		  if(isMp3)
    		  {    		
    		    stream = new WaveStream(dlg.FileName);
    		  }
    		 
        	// No prompt appears only for a WAV whose format tag is 1, with 8 or 16 bits per sample
        	// and one or two channels. Declining the prompt ends the action. Cancelling the save
        	// dialog keeps the original file and carries on.
        	if(!isMp3 || stream.Format.wFormatTag != 1 
        	   || (stream.Format.wBitsPerSample != 8 && stream.Format.wBitsPerSample != 16) 
        	   || (stream.Format.nChannels > 2))
        	{
        		if(MessageBox.Show(null, "Do you want to convert the file?", 
        		               "Unsupported file format", MessageBoxButtons.YesNo,
        		               MessageBoxIcon.Warning) == DialogResult.Yes)
        		{
                SaveFileDialog saveDlg = new SaveFileDialog();
                saveDlg.Filter = "Wave (*.wav)|*.wav";
                saveDlg.FileName = Path.GetFileNameWithoutExtension (dlg.FileName) + ".wav";
                if(saveDlg.ShowDialog() == DialogResult.OK)
                {
        		      AviFile.Converter.ConvertAudio(dlg.FileName, saveDlg.FileName, AviFile.Converter.AUDIO_FORMAT.WAV);
        		      item.Filename = saveDlg.FileName;
        		    }
        		}
        		else
        		{
        		  return;
        		}
        	}
    		}
    		catch(Exception excp)
    		{
    		  // Any error while reading or converting is shown, and the action ends. The finally
    		  // block closes an opened stream on every path, including the early returns.
    		  MessageBox.Show(null, excp.Message, Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
    		}
    		finally
    		{
    		  if(stream != null)
    		  {
      				stream.Close();
    		  }
    		}

				
				string suggest = Path.GetFileNameWithoutExtension(item.Filename);
				// The name is built from the item's file name, which is the converted file when a
				// conversion took place.
				item.Name = doc.GenerateSoundName(suggest);
				
				doc.SoundListItems[item.Name] = item;
				SoundTrackManager soundTrackManager = new SoundTrackManager (item.Name);
				doc.AddSoundTrackManager(item.Name, soundTrackManager);
				
				app.StickmanToolbar.SoundListControl.RefreshData();
				app.StickmanToolbar.SoundListControl.SelectedSound = item.Name;
				
				SelectedSoundView prevSelectedSound = new SelectedSoundView(app);
				
				AddSoundSubUndo addSoundUndo = new AddSoundSubUndo(app, item, 
				                                       soundTrackManager, selectedSound, 
				                                       prevSelectedSound);
        
        UndoSubUndoListAction action = new UndoSubUndoListAction("Add Sound");
        action.AddSubUndo(addSoundUndo);
        app.UndoManager.AddUndo(action);

        app.StickmanToolbar.ShowPanel(app.StickmanToolbar.soundPanel);
			}
		}
	}
}
