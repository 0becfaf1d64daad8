/*
 * Draws a fixed 1600×1000 desk scene, scaled and centred to fit the panel, and turns its regions
 * into clickable buttons that raise Requested with their id. Place maps each region's scene
 * rectangle to panel pixels whenever size or layout changes. PaintScene draws the background art,
 * the heading text and, once a journey is bound, each item from the journey's state. Every button
 * repaints the whole scene shifted to its own position, so the buttons blend into the picture.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TheWay {
 public sealed class Desk:Panel {
  /// <summary>
  /// picture is the scaled scene's rectangle in panel pixels, and scale is pixels per scene unit;
  /// both are recomputed by Place.
  /// </summary>
  readonly Image art; readonly DeskItem[] items; Journey journey; RectangleF picture; public event Action<string> Requested; float scale=1;
  public Desk() { DoubleBuffered=true; Dock=DockStyle.Fill; BackColor=Color.FromArgb(47,36,26);
   // The image is copied into a new Bitmap because an image from Image.FromStream needs its stream
   // to stay open, and this stream is disposed at once.
   using(var resource=System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TheWay.Desk.png")) using(var source=Image.FromStream(resource)) art=new Bitmap(source);
   // The three arrays below match by index: the ids, the accessible names and the rectangles in
   // 1600×1000 scene coordinates.
   var ids=new[]{"character","people","threads","glance","deck","shuffle","die","journal","epilogue","faceup"};
   var names=new[]{"Character sheet","People Who Matter sheet","Threads and Consequences sheet","At a Glance sheet","Draw one card","Shuffle remaining cards","Roll the die","Open journal and previous entries","Your Epilogue","Read the current face-up card"};
   var at=new[]{new RectangleF(65,345,285,235),new RectangleF(390,345,290,235),new RectangleF(720,345,355,235),new RectangleF(1115,345,415,235),new RectangleF(80,630,160,215),new RectangleF(70,875,175,58),new RectangleF(275,775,120,150),new RectangleF(445,630,650,295),new RectangleF(1155,645,345,270),new RectangleF(270,615,135,150)};
   // The id is copied into a local so each click handler keeps its own value instead of sharing
   // the loop counter.
   items=new DeskItem[ids.Length]; for(var i=0;i<ids.Length;i++) { var id=ids[i]; var item=new DeskItem(this,id,at[i]){AccessibleName=names[i],Text=names[i],TabIndex=i,Cursor=Cursors.Hand}; items[i]=item; Controls.Add(item); item.Click += (s,e)=>{if(Requested!=null)Requested(id);}; }
   AccessibleName="The Way storytelling table"; }
  /// <summary>
  /// Invalidate(true) also repaints the child buttons, because each one draws its own slice of the
  /// scene.
  /// </summary>
  public void Bind(Journey j) { journey=j; AccessibleDescription=Game.Next(j); Invalidate(true); }
  protected override void OnResize(EventArgs e) { base.OnResize(e); Place(); } protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); Place(); }
  /// <summary>
  /// Scale fits the scene inside the client area and keeps its aspect ratio. For example, a
  /// 1200×1000 client gives min(0.75, 1) = 0.75, so the picture is 1200×750 with 125 pixels above
  /// and below. The deck at (80,630) then sits near (60,598) and is about 120×161. A zero or
  /// minimised size returns early. The null checks guard layout passes that run before the items
  /// array exists or while it is still being filled.
  /// </summary>
  void Place() { scale=Math.Min(ClientSize.Width/1600f,ClientSize.Height/1000f); if(scale<=0)return; picture=new RectangleF((ClientSize.Width-1600*scale)/2,(ClientSize.Height-1000*scale)/2,1600*scale,1000*scale); if(items==null)return; foreach(var item in items) if(item!=null)item.Bounds=Rectangle.Round(new RectangleF(picture.X+item.SceneBounds.X*scale,picture.Y+item.SceneBounds.Y*scale,item.SceneBounds.Width*scale,item.SceneBounds.Height*scale)); }
  protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); PaintScene(e.Graphics); }
  /// <summary>
  /// After the art is drawn, the translate and scale let all later drawing use scene coordinates.
  /// Save and Restore undo this for the caller.
  /// </summary>
  internal void PaintScene(Graphics g) { var before=g.Save(); g.SmoothingMode=SmoothingMode.AntiAlias; g.InterpolationMode=InterpolationMode.HighQualityBicubic; g.DrawImage(art,picture); g.TranslateTransform(picture.X,picture.Y); g.ScaleTransform(scale,scale);
   // Items are drawn only after Bind has supplied a journey, because DrawObject reads journey
   // fields directly.
   DrawText(g,"THE WAY",new RectangleF(430,65,550,85),54,Color.FromArgb(54,48,36),true); DrawText(g,"A JOURNEY OF FAITH",new RectangleF(434,154,510,50),25,Color.FromArgb(70,58,40),false); DrawText(g,"YOUR STORYTELLING TABLE  •  "+Content.Version,new RectangleF(434,221,535,35),18,Color.FromArgb(76,57,36),false); if(journey!=null)foreach(var item in items)DrawObject(g,item); g.Restore(before); }
  /// <summary>
  /// Paper look: an offset translucent shadow, a cream gradient and a thin border.
  /// </summary>
  void Sheet(Graphics g,RectangleF r) { using(var shadow=new SolidBrush(Color.FromArgb(80,38,23,12)))g.FillRectangle(shadow,r.X+9,r.Y+9,r.Width,r.Height); using(var paper=new LinearGradientBrush(r,Color.FromArgb(255,250,226),Color.FromArgb(230,214,173),80f))g.FillRectangle(paper,r); using(var pen=new Pen(Color.FromArgb(160,132,81),2))g.DrawRectangle(pen,r.X,r.Y,r.Width,r.Height); }
  /// <summary>
  /// e is the current entry from Game.Current and may be null, so the faceup, die and journal
  /// branches handle that case. Each special id draws itself and returns; the remaining ids share
  /// the sheet layout at the end.
  /// </summary>
  void DrawObject(Graphics g,DeskItem b) { var r=b.SceneBounds; var ink=Color.FromArgb(56,44,27); var soft=Color.FromArgb(45,88,69); var e=Game.Current(journey);
   // Only the text before the first " — " in the card's name is shown.
   if(b.Id=="faceup"){Sheet(g,r);DrawText(g,e==null||e.Card<0?"FACE-UP\nCARD\n\nNot drawn":Content.CardNames[e.Card].Split(new[]{" — "},StringSplitOptions.None)[0],new RectangleF(r.X+12,r.Y+15,r.Width-24,r.Height-24),21,ink,true);return;}
   if(b.Id=="deck"){
    // Five cards are offset by 3 units each, drawn from depth 4 up to 0 so the front card lands on
    // r's origin. Shrinking each card by 12 keeps the deepest offset inside r.
    for(var depth=4;depth>=0;depth--) { var card=new RectangleF(r.X+depth*3,r.Y+depth*3,r.Width-12,r.Height-12); Sheet(g,card); using(var back=new SolidBrush(Color.FromArgb(44,84,74)))g.FillRectangle(back,card.X+9,card.Y+9,card.Width-18,card.Height-18); }
    DrawText(g,"THE\nWAY",new RectangleF(r.X+20,r.Y+38,r.Width-40,100),30,Color.FromArgb(240,219,168),true); DrawText(g,"DRAW CARD",new RectangleF(r.X+15,r.Y+147,r.Width-30,30),17,Color.White,true); DrawText(g,journey.Deck.Count+" remaining",new RectangleF(r.X-5,r.Bottom+10,r.Width+40,26),18,Color.FromArgb(255,249,225),true);return; }
   if(b.Id=="shuffle"){using(var button=new SolidBrush(soft))g.FillRectangle(button,r);DrawText(g,"SHUFFLE",new RectangleF(r.X+14,r.Y+15,r.Width-28,r.Height-20),20,Color.FromArgb(255,245,217),true);return;}
   // Without an entry, or with a roll of 0, the die shows five.
   if(b.Id=="die"){var d=new RectangleF(r.X+10,r.Y+7,100,100);Sheet(g,d);int n=e==null||e.Roll==0?5:e.Roll;
    // standard small die faces 1-6
    bool[,] spots={{false,false,false,false,false,false,false},{false,false,false,true,false,false,false},{true,false,false,false,false,false,true},{true,false,false,true,false,false,true},{true,true,false,false,false,true,true},{true,true,false,true,false,true,true},{true,true,true,false,true,true,true}};
    // Spot positions on the 100-unit face: corners, middle-left, centre and middle-right. Row n of
    // spots picks which ones are drawn; for example, 5 lights the four corners and the centre
    // (indices 0, 1, 3, 5, 6).
    var pt=new[]{new PointF(25,25),new PointF(75,25),new PointF(25,50),new PointF(50,50),new PointF(75,50),new PointF(25,75),new PointF(75,75)};
    using(var dot=new SolidBrush(ink))for(var i=0;i<7;i++)if(spots[n,i])g.FillEllipse(dot,d.X+pt[i].X-7,d.Y+pt[i].Y-7,14,14);DrawText(g,"ROLL DIE",new RectangleF(r.X,r.Y+119,r.Width,31),19,Color.FromArgb(255,249,225),true);return; }
   if(b.Id=="journal"){
    using(var cover=new SolidBrush(Color.FromArgb(48,71,55))) g.FillRectangle(cover,r.X-8,r.Y-7,r.Width+16,r.Height+18);
    Sheet(g,r);
    using(var spine=new Pen(Color.FromArgb(185,159,114),4)) g.DrawLine(spine,r.X+r.Width/2,r.Y+8,r.X+r.Width/2,r.Bottom-8);
    DrawText(g,"JOURNAL ENTRY",new RectangleF(r.X+28,r.Y+24,280,44),25,ink,true);
    // Entry numbers are 1-based, so the title index is Number-1.
    DrawText(g,e==null?"Your story begins here.":"Entry "+e.Number+"\n"+Content.Titles[e.Number-1],new RectangleF(r.X+28,r.Y+80,275,150),23,soft,true);
    var text=e==null?"Open at any time.\n\nRead your scenes, type your story, and turn back through earlier entries.":(Game.Filled(e.Journal)?e.Journal:"Click to write your story.\n\nA few sentences are enough.");
    DrawText(g,text,new RectangleF(r.X+350,r.Y+32,270,200),21,ink,false);
    DrawText(g,"OPEN JOURNAL  →",new RectangleF(r.X+350,r.Bottom-45,270,32),18,soft,true);return; }
   Sheet(g,r); string title="",body="",cta="OPEN SHEET  →";
   if(b.Id=="character"){title="CHARACTER";body=Game.Filled(journey.Character[0])?journey.Character[0]+"\n"+journey.Character[3]:"Who will you be?\nName • home • livelihood";cta=Game.CharacterReady(journey)?"READY  •  OPEN SHEET":"PREPARATION REQUIRED";}
   if(b.Id=="people"){title="PEOPLE WHO MATTER";body=Game.PeopleReady(journey)?journey.People[0]+"\n"+journey.People[4]+"\n"+journey.People[8]:"Your household tie\nYour companion\nA difficult relationship";cta=Game.PeopleReady(journey)?"READY  •  OPEN SHEET":"PREPARATION REQUIRED";}
   if(b.Id=="threads"){title="THREADS AND\nCONSEQUENCES";body=Game.Filled(journey.Threads[0])?journey.Threads[0]:"Promises, questions, and unfinished concerns.";cta=journey.Stage==0&&!Array.Exists(journey.Threads,Game.Filled)?"ADD YOUR FIRST THREAD":"OPEN YOUR THREADS  →";}
   // Stage 0 is preparation and stage 2 or higher is the epilogue. Any other stage reads e, the
   // current entry.
   if(b.Id=="glance"){title="AT A GLANCE";body="Provision "+journey.Provision+" / 6     Strain "+journey.Strain+" / 4\n"+(journey.Stage==0?"Prepare your journey":journey.Stage>=2?"Your epilogue":Content.Chapter(e.Number)+"\nEntry "+e.Number+" of 12");cta="NEXT STEP & CURRENT CARD  →";}
   if(b.Id=="epilogue"){title="YOUR EPILOGUE";body=journey.Stage<2?"The next season of your life.\n\nOpens for writing after Entry 12.":journey.Stage==2?"What changed?\nWhat remains?\nWhat comes next?":"Your journey is complete.\nReturn to your story.";cta=journey.Stage<2?"PREVIEW THE QUESTIONS  →":"OPEN YOUR EPILOGUE  →";}
   // The two-line threads title gets a 67-unit band instead of 40, and the rule line, body and
   // call to action move down with it.
   var titleHeight=b.Id=="threads"?67:40; DrawText(g,title,new RectangleF(r.X+18,r.Y+19,r.Width-36,titleHeight),b.Id=="people"?21:24,ink,true); using(var line=new Pen(Color.FromArgb(182,151,98)))g.DrawLine(line,r.X+18,r.Y+22+titleHeight,r.Right-18,r.Y+22+titleHeight); DrawText(g,body,new RectangleF(r.X+18,r.Y+34+titleHeight,r.Width-36,r.Height-titleHeight-90),21,soft,false); DrawText(g,cta,new RectangleF(r.X+18,r.Bottom-38,r.Width-36,28),16,ink,true);
  }
  /// <summary>
  /// Font sizes are in pixels, so they count as scene units under the scale transform. Text that
  /// overflows its rectangle ends with an ellipsis.
  /// </summary>
  static void DrawText(Graphics g,string text,RectangleF r,float size,Color color,bool bold) { using(var f=new Font(bold?"Georgia":"Segoe UI",size,bold?FontStyle.Bold:FontStyle.Regular,GraphicsUnit.Pixel))using(var b=new SolidBrush(color))using(var fmt=new StringFormat{Trimming=StringTrimming.EllipsisCharacter})g.DrawString(text,f,b,r,fmt); }
  protected override void Dispose(bool disposing) { if(disposing)art.Dispose(); base.Dispose(disposing); }
  /// <summary>
  /// A flat, borderless button that carries an id and a fixed scene rectangle, which the owning
  /// Desk uses for layout and drawing.
  /// </summary>
  sealed class DeskItem:Button { readonly Desk owner; public readonly string Id; readonly RectangleF sceneBounds;
   public RectangleF SceneBounds { get { return sceneBounds; } }
   public DeskItem(Desk owner,string id,RectangleF r){this.owner=owner;Id=id;sceneBounds=r;SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.OptimizedDoubleBuffer,true);FlatStyle=FlatStyle.Flat;FlatAppearance.BorderSize=0;}
   /// <summary>
   /// The background is left unpainted because OnPaint covers the whole button with the scene.
   /// </summary>
   protected override void OnPaintBackground(PaintEventArgs e) {}
   /// <summary>
   /// Shifting by -Left,-Top makes the owner's scene line up with the button's place on the desk. A
   /// gold frame is added when the button has focus or the cursor is over it.
   /// </summary>
   protected override void OnPaint(PaintEventArgs e) { var before=e.Graphics.Save(); e.Graphics.TranslateTransform(-Left,-Top); owner.PaintScene(e.Graphics); e.Graphics.Restore(before); if(Focused||ClientRectangle.Contains(PointToClient(Cursor.Position))) using(var pen=new Pen(Color.FromArgb(238,201,124),3)) e.Graphics.DrawRectangle(pen,2,2,Math.Max(1,Width-5),Math.Max(1,Height-5)); }
  }
 }
}
