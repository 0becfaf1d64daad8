/*
 * Extracts an embedded PDF to disk, and provides the paper-styled windows for editing sheets.
 * ReadingBook leaves an identical existing copy alone; otherwise it writes a temporary file and
 * swaps it in. PaperForm lays out a title, a scrolling body and an action row, and it closes only
 * when MainForm.Flush(true) succeeds. SheetForm fills that body with fields for one kind of sheet,
 * and each field writes straight into main.State through a callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace TheWay {
 public static class EmbeddedAssets {
  public static string ReadingBook(string folder) {
   Directory.CreateDirectory(folder);
   var path=Path.Combine(folder,"The-Way-Reading-Book-v0.1.pdf");
   using(var source=Assembly.GetExecutingAssembly().GetManifestResourceStream("TheWay.ReadingBook.pdf")) {
    if(source==null)throw new InvalidDataException("The embedded reading book is missing.");
    // A file that already exists is kept when its SHA-256 hash matches the embedded copy.
    if(File.Exists(path)) {
     using(var sha=SHA256.Create()) using(var existing=File.OpenRead(path)) {
      var embeddedHash=sha.ComputeHash(source);
      var existingHash=sha.ComputeHash(existing);
      if(embeddedHash.SequenceEqual(existingHash))return path;
     }
     // Hashing read the resource to its end, so it is rewound before being copied.
     source.Position=0;
    }
    // A new random name is used, and CreateNew fails rather than overwrite an existing file.
    var temporary=Path.Combine(folder,Guid.NewGuid().ToString("N")+".tmp");
    try {
     // Flush(true) pushes the data to disk before the file takes the final name.
     using(var output=new FileStream(temporary,FileMode.CreateNew,FileAccess.Write,FileShare.None)) { source.CopyTo(output); output.Flush(true); }
     // File.Replace overwrites an existing target, while Move is used when none exists. Any
     // temporary file left over is deleted in finally; an IOException from that delete is ignored.
     if(File.Exists(path)) File.Replace(temporary,path,null);
     else File.Move(temporary,path);
    } finally { if(File.Exists(temporary)) try{File.Delete(temporary);}catch(IOException){} }
   }
   return path;
  }
 }

 public class PaperForm:Form
 {
  public readonly Panel Body=new Panel{Dock=DockStyle.Fill}; public readonly FlowLayoutPanel Actions=new FlowLayoutPanel{Dock=DockStyle.Fill,AutoScroll=true,WrapContents=false};
  public static readonly Color Paper=Color.FromArgb(253,247,226);
  protected readonly MainForm Main;
  public PaperForm(MainForm main,string title){Main=main;Text=title+" — The Way";Size=new Size(1020,760);MinimumSize=new Size(850,620);StartPosition=FormStartPosition.CenterParent;AutoScaleMode=AutoScaleMode.Dpi;Font=new Font("Segoe UI",11);BackColor=Paper;ForeColor=Color.FromArgb(38,52,41);
   var root=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=1,RowCount=3,Padding=new Padding(20)}; root.RowStyles.Add(new RowStyle(SizeType.Absolute,54));root.RowStyles.Add(new RowStyle(SizeType.Percent,100));root.RowStyles.Add(new RowStyle(SizeType.Absolute,50));Controls.Add(root);
   root.Controls.Add(new Label{Text=title,AutoSize=true,Font=new Font("Georgia",23,FontStyle.Bold)},0,0);root.Controls.Add(Body,0,1);root.Controls.Add(Actions,0,2);
   // The window closes only if Flush(true) reports success.
   Actions.Controls.Add(MainForm.Button("Save & close",()=>{if(Main.Flush(true))Close();}));
   Actions.Controls.Add(MainForm.Button("Export story",()=>Main.Export()));
   // Closing by any other means is also cancelled when the flush fails.
   FormClosing+=(s,e)=>{if(!Main.Flush(true))e.Cancel=true;}; Shown+=delegate{MainForm.FitToScreen(this);};
  }
  /// <summary>
  /// Each call adds a new single-column table to the scrolling Body, docked to the top and sized to
  /// its rows.
  /// </summary>
  protected TableLayoutPanel Fields(){var t=new TableLayoutPanel{Dock=DockStyle.Top,AutoSize=true,ColumnCount=1,Padding=new Padding(0,0,20,10)};t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));Body.AutoScroll=true;Body.Controls.Add(t);return t;}
  protected void Explanation(TableLayoutPanel t,string value,int height){Add(t,new Label{Text=value,Dock=DockStyle.Fill,AutoSize=false},height);}
  /// <summary>
  /// The old RowCount becomes the new row's index, and the row gets a fixed height.
  /// </summary>
  protected void Add(TableLayoutPanel t,Control control,int height){var row=t.RowCount++;t.RowStyles.Add(new RowStyle(SizeType.Absolute,height));t.Controls.Add(control,0,row);}
  /// <summary>
  /// Each edit first stores the text through the callback and then notifies Main.Edited.
  /// </summary>
  protected TextBox Field(TableLayoutPanel t,string label,string value,Action<string> change,int height) { Add(t,new Label{Text=label,AutoSize=true,Dock=DockStyle.Fill,Font=new Font("Segoe UI",11,FontStyle.Bold)},30); var box=new TextBox{Text=value,Multiline=true,AcceptsReturn=true,ScrollBars=ScrollBars.Vertical,Dock=DockStyle.Fill,Font=new Font("Georgia",12),BackColor=Color.FromArgb(255,253,241),Margin=new Padding(0,0,0,12),MaxLength=200000};box.AccessibleName=label;box.TextChanged+= (s,e)=>{change(box.Text);Main.Edited();}; Add(t,box,height);return box; }
  /// <summary>
  /// When the given value is not in the list, nothing is selected. The handler skips a null
  /// selection.
  /// </summary>
  protected ComboBox Choice(TableLayoutPanel t,string label,string[] values,string selected,Action<string> change) { Add(t,new Label{Text=label,Dock=DockStyle.Fill,Font=new Font("Segoe UI",11,FontStyle.Bold)},30); var box=new ComboBox{Dock=DockStyle.Fill,DropDownStyle=ComboBoxStyle.DropDownList,AccessibleName=label}; box.Items.AddRange(values);box.SelectedItem=selected;box.SelectedIndexChanged+= (s,e)=>{if(box.SelectedItem!=null){change(box.SelectedItem.ToString());Main.Edited();}}; Add(t,box,45);return box; }
 }

 public sealed class SheetForm:PaperForm
 {
  /// <summary>
  /// Any kind other than "character" or "people" gets the threads sheet.
  /// </summary>
  public SheetForm(MainForm main,string kind):base(main,kind=="character"?"Character":kind=="people"?"People Who Matter":"Threads and Consequences")
  {
   var t=Fields();
   if(kind=="character")
   {
    Explanation(t,"Complete every field before beginning. A short phrase is enough. Choose an ordinary adult in Galilee; all livelihoods are open to men and women.",65);
    var fields=new[]{"Name","Male or female character","Home in Galilee","Livelihood","Household — who relies on you? Who influences your plans?","Ambition — if I could choose freely, I would…","Fear — I cannot bear to lose…","Starting belief — so far, I believe…","One task you do well","One thing about the work that wears you down"};
    // Fields 1 and 3 are drop-down choices; the others are 80-pixel text boxes. Each stores into
    // Character at its own index.
    for(int i=0;i<10;i++) { var index=i; if(i==1)Choice(t,fields[i],new[]{"Woman","Man"},main.State.Character[i],x=>{main.State.Character[index]=x;}); else if(i==3)Choice(t,fields[i],Content.Backgrounds,main.State.Character[i],x=>{main.State.Character[index]=x;}); else Field(t,fields[i],main.State.Character[i],x=>{main.State.Character[index]=x;},80); }
    Explanation(t,string.Join("\n\n",Content.Backgrounds.Select((x,i)=>x+": "+Content.BackgroundHelp[i])),440);
   }
   else if(kind=="people")
   {
    Explanation(t,"Create three fictional people. Give each a life and concern of their own. Complete all fields before beginning; relationships can be revised as your story changes.",65); var labels=new[]{"1 • Your household tie","2 • Your companion","3 • A difficult relationship"};
    for(int p=0;p<3;p++)
    {
     Explanation(t,labels[p],40);var fields=new[]{"Name","What do they want?","Their connection to you — why do you matter to each other?","Relationship now — a few words"};
     for(int f=0;f<4;f++)
     {
      // Each person uses four consecutive slots. For example, the companion (p=1) stores "What do
      // they want?" (f=1) at index 5.
      var index=p*4+f;
      Field(t,fields[f],main.State.People[index],x=>{main.State.People[index]=x;},75);
     }
    }
   }
   else
   {
    Explanation(t,"Begin with at least one unresolved concern. Keep at most three active threads. To resolve or carry a thread forward, move it into the history below and clear its active slot. Consequences from dice are recorded automatically.",90);
    // There are three fixed active-thread slots, Threads[0] to Threads[2].
    for(int i=0;i<3;i++) { var index=i; Field(t,"Active thread "+(i+1),main.State.Threads[i],x=>{main.State.Threads[index]=x;},90); }
    Field(t,"Resolved threads, carried-forward concerns, and personal consequences",main.State.ThreadHistory,x=>{main.State.ThreadHistory=x;},180);
    // The read-only list is built once, when the form opens, from resolved entries; it is not
    // refreshed while the form is showing.
    var history=string.Join("\n",main.State.Entries.Where(e=>e.Resolved).Select(e=>"Entry "+e.Number+": "+e.Consequence+"  •  Provision "+e.BeforeP+" → "+e.AfterP+", Strain "+e.BeforeS+" → "+e.AfterS));var recorded=new TextBox{Text=history,Multiline=true,ReadOnly=true,ScrollBars=ScrollBars.Vertical,Dock=DockStyle.Fill,BackColor=PaperForm.Paper};Explanation(t,"Recorded practical consequences",30);Add(t,recorded,180);
   }
  }
 }
}
