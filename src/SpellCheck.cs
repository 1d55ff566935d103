/*
 * Spell-checks a string through Word automation: Check starts Word, inserts the text into a new
 * document, counts spelling errors, runs Word's spelling dialog, then copies the corrected text
 * back through the ref parameter and quits Word. Close quits any instance still held in the shared
 * static field.
 */
using System;
using Microsoft.Office.Interop.Word;

using Microsoft.Office.Interop;

public class SpellCheck
{
  static private Application app=null;

  static public void Open()
  {
  }

  static public void Close()
  {
    object doNotSaveChanges = false;
    object oMissing = System.Reflection.Missing.Value;
    object ot1 = System.Reflection.Missing.Value;
    if (app != null)
      app.Quit(ref doNotSaveChanges, ref oMissing, ref ot1);
  }


  static public void Check(ref string text, ref string message) { 
    if (text.Length>0){

      app = new ApplicationClass();
      app.Visible=CMN.User.Current.HasDeveloper;

      int errorCount = 0;

      object template = System.Reflection.Missing.Value;
      object newTemplate = System.Reflection.Missing.Value;
      object documentType = System.Reflection.Missing.Value;
      object visible = true;
      object ot = System.Reflection.Missing.Value;

      Microsoft.Office.Interop.Word._Document doc = app.Documents.Add(ref template, ref newTemplate, ref documentType, ref visible);
      doc.Words.First.InsertBefore(text);

      ProofreadingErrors spellErrorsColl = doc.SpellingErrors;
      // The count is taken before CheckSpelling, so the message reports errors found, not how many
      // the user actually changed.
      errorCount = spellErrorsColl.Count;

      doc.CheckSpelling(ref ot, ref ot, ref ot, ref ot, ref ot, ref ot, ref ot, ref ot, ref ot, ref ot, ref ot, ref ot);

      if (errorCount == 0)
        message = "Spelling OK. No errors corrected ";
      else if (errorCount == 1)
        message = "Spelling OK. 1 error corrected ";
      else
        message = "Spelling OK. " + errorCount + " errors corrected ";

      object st = 0;
      // The range stops one character short, dropping the paragraph mark that ends every Word
      // document.
      object end = doc.Characters.Count - 1;
      text = doc.Range(ref st, ref  end).Text;

      object doNotSaveChanges = false;
      object ot1 = System.Reflection.Missing.Value;
      object ot2 = System.Reflection.Missing.Value;
      app.Quit(ref doNotSaveChanges, ref ot1, ref ot2);

      // Clearing the field leaves Close nothing to quit after a finished check.
      app = null;
    }
    else
      message = "Textbox is empty";
    
  }
}
