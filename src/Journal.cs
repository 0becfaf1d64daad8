/*
 * Three paper-style windows for a journaling game, all reading and writing Main.State. JournalForm
 * lists the entries in a drop-down and shows a guide text, built from Content and the entry's
 * state, beside an editable writing box. From there it opens ResolutionForm for the last entry.
 * ResolutionForm rebuilds its whole body after each committed game step. EpilogueForm collects the
 * closing text once Stage reaches 2. Game steps pass through Main.Commit and take effect in the
 * forms only when it returns true.
 */
using System; using System.Linq; using System.Windows.Forms; using System.Drawing;
namespace TheWay {
 public sealed class JournalForm:PaperForm{
  ComboBox selector=new ComboBox{Dock=DockStyle.Fill,DropDownStyle=ComboBoxStyle.DropDownList};
  TextBox guide=new TextBox{Dock=DockStyle.Fill,Multiline=true,ReadOnly=true,ScrollBars=ScrollBars.Vertical,BackColor=Paper,Font=new Font("Georgia",12)};
  TextBox writing=new TextBox{Dock=DockStyle.Fill,Multiline=true,AcceptsReturn=true,ScrollBars=ScrollBars.Vertical,BackColor=Color.FromArgb(255,253,241),Font=new Font("Georgia",14),MaxLength=200000};
  Button resolve,complete;
  /// <summary>
  /// index is the selected position in Main.State.Entries, or -1 when there are none; binding is
  /// raised while code sets control values, so the change handlers neither overwrite entry.Journal
  /// nor re-enter ShowPage.
  /// </summary>
  int index=-1;bool binding;
  public JournalForm(MainForm main):base(main,"Your Journal"){
   var root=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=1,RowCount=2};root.RowStyles.Add(new RowStyle(SizeType.Absolute,43));root.RowStyles.Add(new RowStyle(SizeType.Percent,100));Body.Controls.Add(root);root.Controls.Add(selector,0,0);var split=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=2};split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,44));split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,56));split.Controls.Add(guide,0,0);split.Controls.Add(writing,1,0);root.Controls.Add(split,0,1);guide.AccessibleName="Scene, card, and guidance";writing.AccessibleName="Your journal writing";selector.AccessibleName="Choose a journal entry";
   // Does nothing outside Stage 1 or when Main.Flush(true) returns false; after the dialog closes
   // the list is rebuilt so labels and guide show what it changed.
   resolve=MainForm.Button("Choice & outcome",()=>{if(Main.State.Stage!=1)return;if(!Main.Flush(true))return;using(var f=new ResolutionForm(Main))f.ShowDialog(this);RefreshEntries();});Actions.Controls.Add(resolve);
   // Only the last entry can be completed; if the commit moves Stage to 2, the form announces the
   // epilogue and closes itself.
   complete=MainForm.Button("Complete this entry",()=>{if(index!=Main.State.Entries.Count-1)return; if(Main.Commit(Game.Complete)){RefreshEntries(); if(Main.State.Stage==2){MessageBox.Show("Your twelve entries are complete. Your Epilogue is ready on the desk.");Close();}}});Actions.Controls.Add(complete);
   selector.SelectedIndexChanged+=(s,e)=>{if(!binding){index=selector.SelectedIndex;ShowPage();}};
   // Each keystroke is stored straight into the selected entry's Journal and reported through
   // Main.Edited.
   writing.TextChanged+=(s,e)=>{if(!binding&&index>=0){Main.State.Entries[index].Journal=writing.Text;Main.Edited();}};RefreshEntries();
  }
  /// <summary>
  /// Labels use Number-1 into Titles, so Number 3 reads Titles[2]; the last entry is always
  /// reselected, and ShowPage is called directly because the selector handler is muted by binding.
  /// </summary>
  void RefreshEntries(){binding=true;selector.Items.Clear();foreach(var en in Main.State.Entries)selector.Items.Add("Entry "+en.Number+": "+Content.Titles[en.Number-1]+(en.Complete?" • complete":" • current"));index=Main.State.Entries.Count-1;if(index>=0)selector.SelectedIndex=index;binding=false;ShowPage();}
  /// <summary>
  /// With no entries the writing box is locked and both action buttons are disabled.
  /// </summary>
  void ShowPage(){binding=true;if(index<0){guide.Text="Your journal is ready.\r\n\r\nFirst prepare your Character, People Who Matter, and one Thread. Then press Begin Your Journey on the desk.\r\n\r\nYour writing will appear here as you play. You can return to earlier entries at any time.";writing.Text="";writing.ReadOnly=true;resolve.Enabled=complete.Enabled=false;}else{var entry=Main.State.Entries[index];
   // Here Titles and Milestones are indexed by list position rather than by entry.Number.
   string t=Content.Chapter(entry.Number)+"\n\n"+Content.Titles[index]+"\n\n"+Content.Milestones[index]+"\n\n";
   // A negative Card means no card has been drawn for this entry yet.
   if(entry.Card>=0)t+="YOUR CARD\n"+Content.CardNames[entry.Card]+"\n\n"+Content.CardTexts[entry.Card]+"\n\n";else t+="YOUR CARD\nNot drawn yet. Open Choice & outcome for any preparation needed before drawing.\n\n";
   if(Game.NeedsScripture(entry))t+="SCRIPTURE\n"+Content.Scripture(entry.Number,Main.State.Route)+"\n\n";
   t+="WRITING HELP\nWhat happened? What did you choose? How did it affect another person? What remains unresolved? A few sentences or bullet points are enough.\n\n";
   // Outcome priority: a resolved entry shows its Consequence; otherwise a positive Roll shows the
   // value awaiting a consequence; otherwise it reads as unresolved.
   t+="YOUR CHOICE\n"+entry.Choice+"\n\nOUTCOME\n"+(entry.Resolved?entry.Consequence:entry.Roll>0?"Rolled "+entry.Roll+". Apply one consequence.":"Not resolved yet.");
   if(entry.Response!="")t+="\n\nYOUR RESPONSE\n"+entry.Response;
   // The multiline TextBox needs CRLF to break lines, hence the Replace; buttons enable under the
   // same Stage 1 and last-entry conditions their handlers check.
   guide.Text=t.Replace("\n","\r\n");writing.Text=entry.Journal;writing.ReadOnly=false;resolve.Enabled=complete.Enabled=Main.State.Stage==1&&index==Main.State.Entries.Count-1;}binding=false;}
 }
 public sealed class ResolutionForm:PaperForm{
  public ResolutionForm(MainForm main):base(main,"Your Choice and Outcome"){Build();}
  /// <summary>
  /// The form is rebuilt only after a successful commit, so what it shows always follows committed
  /// state.
  /// </summary>
  void Act(Action<Journey>a){if(Main.Commit(a))Build();}
  /// <summary>
  /// Old controls are disposed before clearing, then sections are added top to bottom; outside
  /// Stage 1 only a notice appears.
  /// </summary>
  void Build(){foreach(var c in Body.Controls.Cast<Control>().ToArray())c.Dispose();Body.Controls.Clear();var p=Fields();if(Main.State.Stage!=1){Explanation(p,"There is no active entry. Return to the desk.",60);return;}var e=Game.Current(Main.State);
   Explanation(p,"Entry "+e.Number+": "+Content.Titles[e.Number-1]+"\n"+Game.Next(Main.State),80);
   // Each field setter looks up Game.Current again instead of capturing e, so it writes to
   // whatever entry is current when the text changes.
   if(!e.RecoveryDone){Field(p,"Describe help, work, sharing, rest, or support before this entry",e.Recovery,v=>Game.Current(Main.State).Recovery=v,100);Add(p,MainForm.Button("Apply recovery",()=>Act(Game.Recover)),44);}
   // The route is stored as an index into Content.Routes, with -1 shown as empty; the choice locks
   // once the card is drawn.
   if(e.Number==6){Choice(p,"Choose your encounter route",Content.Routes,Main.State.Route<0?"":Content.Routes[Main.State.Route],v=>Main.State.Route=Array.IndexOf(Content.Routes,v)).Enabled=e.Card<0;Explanation(p,"All three routes are open to every character. You will read the chosen passage at Entry 7.",60);}
   if(Game.NeedsScripture(e)){Explanation(p,Content.Scripture(e.Number,Main.State.Route)+"\nUse your own Bible. These events are fixed, not determined by dice.",160);var read=new CheckBox{Text="I have read this passage in my Bible.",Checked=e.ScriptureRead,Dock=DockStyle.Fill,Enabled=e.Card<0};read.CheckedChanged+=(s,a)=>{Game.Current(Main.State).ScriptureRead=read.Checked;Main.Edited();};Add(p,read,45);}
   // Until a card is drawn, the draw button is the last control; nothing below is built.
   if(e.Card<0){Add(p,MainForm.Button("Draw this entry’s card",()=>Act(Game.Draw)),44);return;}
   Explanation(p,Content.CardNames[e.Card]+"\n\n"+Content.CardTexts[e.Card],155);Field(p,"My character chooses to…",e.Choice,v=>Game.Current(Main.State).Choice=v,95);
   // Roll 0 on an unresolved entry means no roll yet; once resolved, only the recorded consequence
   // is shown.
   if(!e.Resolved&&e.Roll==0){
    Explanation(p,"Use No roll needed when the practical result is clear. Otherwise fill in both fields, then roll once. Your choice and your faith are never decided by a die.",75);
    Field(p,"Intended practical result",e.Intent,v=>Game.Current(Main.State).Intent=v,90);Field(p,"A plausible complication if this proves difficult",e.Risk,v=>Game.Current(Main.State).Risk=v,90);
    Add(p,MainForm.Button("No roll needed — leave tracks unchanged",()=>Act(Game.NoRoll)),44);Add(p,MainForm.Button("Roll the die",()=>Act(Game.Roll)),44);}
   else if(!e.Resolved){Explanation(p,"You rolled "+e.Roll+": "+(e.Roll<=2?"Setback — your intended practical result does not happen, but another route remains.":e.Roll<=4?"Progress at a cost — the result happens with a complication.":"Progress — the result happens. Take a benefit only if the scene provides resources or relief."),85);
    // Provision −1 is offered only above 0 and Strain +1 only below 4; when both are spent (0 and
    // 4) only a written complication can be recorded. On 5 or more, Provision +1 needs Provision
    // below 6, Strain −1 needs Strain above 0, and "none" is always available.
    if(e.Roll<=4){if(Main.State.Provision>0)Add(p,MainForm.Button("Cost: Provision −1",()=>Act(j=>Game.Apply(j,"p-"))),44);if(Main.State.Strain<4)Add(p,MainForm.Button("Cost: Strain +1",()=>Act(j=>Game.Apply(j,"s+"))),44);if(Main.State.Provision==0&&Main.State.Strain==4){Field(p,"Describe the new complication (no further numeric penalty)",e.Risk,v=>Game.Current(Main.State).Risk=v,100);Add(p,MainForm.Button("Record the complication",()=>Act(j=>Game.Apply(j,"complication"))),44);}}
    else{if(Main.State.Provision<6)Add(p,MainForm.Button("The scene provides resources: Provision +1",()=>Act(j=>Game.Apply(j,"p+"))),44);if(Main.State.Strain>0)Add(p,MainForm.Button("The scene provides relief: Strain −1",()=>Act(j=>Game.Apply(j,"s-"))),44);Add(p,MainForm.Button("Progress with no track change",()=>Act(j=>Game.Apply(j,"none"))),44);}}
   else Explanation(p,"Recorded: "+e.Consequence+"\nReturn to your journal and write what happened. Update people or threads on the desk if needed.",80);
   // Entry 11 offers the response choice at every stage of resolution, even before the roll.
   if(e.Number==11){Choice(p,"Your character’s response — choose freely",Content.Responses,e.Response,v=>Game.Current(Main.State).Response=v);Explanation(p,"Explain the reasons in your journal. No roll decides this response.",50);} }
 }
 /// <summary>
 /// The prompt always shows; the writing field opens at Stage 2 or later, and the finish button
 /// appears only at exactly Stage 2, closing the form after a successful commit.
 /// </summary>
 public sealed class EpilogueForm:PaperForm{public EpilogueForm(MainForm main):base(main,"Your Epilogue"){var p=Fields();Explanation(p,"Revisit your original ambition and your response to Jesus. What changed in your work, home, and relationships? Resolve each thread or explicitly carry it forward. What does your next season look like? What question or faithful step remains?",100);if(main.State.Stage<2){Explanation(p,"This page opens for writing after Entry 12. Your unfinished story still has room to unfold.",70);return;}Field(p,"The road ahead",main.State.Epilogue,v=>main.State.Epilogue=v,350);if(main.State.Stage==2)Actions.Controls.Add(MainForm.Button("Finish this journey",()=>{if(main.Commit(Game.Finish)){MessageBox.Show("Your story is saved. You can revisit it or export it from the desk.");Close();}}));}}
}
