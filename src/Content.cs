/*
 * Holds the fixed text of a journaling game: play boundaries, rules, six backgrounds, twelve entry
 * titles and milestones, a 52-card prompt deck, three encounter routes and three final responses.
 * All of it is data except two helpers. Scripture picks the required reading for an entry number.
 * For entry 7 it joins a route label with its help text, using the route index that Journey
 * stores. Chapter maps an entry number onto one of four chapter headings. Several arrays run in
 * parallel by index, so reordering or resizing one without the other breaks the pairing.
 */
using System;

namespace TheWay {
 public static class Content {
/// <summary>
/// Display version label for the content; Journey.ContentVersion is a separate literal and is not
/// built from this value.
/// </summary>
public const string Version = "0.1.1 Alpha";
 /// <summary>
 /// One paragraph of play boundaries, kept as a single constant so it can be shown word for word.
 /// Its points repeat in the Milestones text: Entry 8 says success is not proof of righteousness,
 /// Entry 10 says the resurrection is not a die result, and Entry 11 says no roll decides the
 /// response.
 /// </summary>
 public const string Boundaries = "Your character and cast are fictional. Biblical events remain unchanged. Use your Bible for the passages; no translation is bundled. Do not invent quotations or private messages from Jesus. Dice resolve practical uncertainty, never faith, salvation, or God’s love. There are no combat or death rolls. Jewish people in this setting have varied, human motives; avoid caricatures.";
 /// <summary>
 /// Rule sections are separated by "\n\n", each with its heading on the first line. The track
 /// numbers here are only text and nothing in this class applies them. Traced from Journey's
 /// starting values of Provision 3 and Strain 0, a roll of 3 costs one point, leaving either
 /// Provision 2 or Strain 1. A Strain that reaches 4 is reset to 2.
 /// </summary>
 public const string Rules = "PREPARE\nComplete Character, People Who Matter, and one active thread before Begin Your Journey. Short answers are enough.\n\nEACH ENTRY\nRead the milestone. If recovery is needed, describe help or rest first. Read required Scripture in your own Bible and acknowledge it. Choose a route at Entry 6. Draw one card; place its concern in the scene. Write your choice. If the practical outcome is uncertain, state an intended result and a plausible complication, then roll once. Otherwise select No roll needed. Write what happened and complete the entry.\n\nCONSEQUENCES\n1–2: setback. 3–4: progress with a complication. Either applies one cost: Provision −1 or Strain +1. At both limits, describe a new complication instead. 5–6: progress. If the scene provides resources or relief, choose Provision +1 or Strain −1; otherwise choose no change. No roll means no track change.\n\nRECOVERY\nProvision 0: describe seeking work, sharing, or accepting help; reset to 1. Strain 4: describe rest or support; reset to 2. Combine if needed, with no extra draw or roll.\n\nTHE DECK\nShuffle only reorders undrawn cards. It never returns removed cards or changes the face-up card. A new journey begins with all 52.\n\nFINISH\nAfter twelve entries, write Your Epilogue. There is no score. Save or export your story. The journal can always be reopened; later entries unlock as you play.";

/// <summary>
/// The number is the 1-based entry number, as case 7 matching Titles[6] "The encounter" shows. The
/// route is an index into Routes and RouteHelp. Only entries 7, 9, 10 and 11 get text, and every
/// other number returns an empty string.
/// </summary>
public static string Scripture(int number,int route){
 // Entry 7 depends on the route chosen at Entry 6, so its reading changes with the route while
 // 9–11 stay fixed.
 if(number==7){
  // A negative route, such as Journey's default Route of -1, means no route is chosen yet, so this
  // returns a prompt instead of indexing the arrays.
  if(route<0) return "Choose an encounter route at Entry 6.";
  // Label and help are joined with a blank line. For example, route 1 gives "Near the table — Mark
  // 2:13–17", then an empty line, then the text about Levi's call.
  return Routes[route]+"\n\n"+RouteHelp[route];
 }
  // These three passages do not depend on the route. They repeat the references given in
  // Milestones[8], [9] and [10] for entries 9, 10 and 11.
  if(number==9)return "Read Luke 23:32–49. Jesus is crucified and dies; this event is fixed.";
  if(number==10)return "Read Luke 24:1–12. Jesus’ resurrection is fixed; receive the testimony.";
  if(number==11)return "Read Acts 2:22–24, 32–47. Advance beyond Pentecost; choose your own response.";
  return "";}
 /// <summary>
 /// Groups entries in threes by computing (n-1)/3 with integer division, then clamps the result to
 /// 0–3. n=1..3 gives I, 4..6 gives II, 7..9 gives III and 10..12 gives IV. n=13 gives 4, which is
 /// clamped to IV. n=0 gives 0 because C# truncates -1/3 toward zero, and n=-5 gives -2, which is
 /// clamped to I. The array of headings is rebuilt on every call.
 /// </summary>
 public static string Chapter(int n){return new[]{"I • The life you know","II • Word along the road","III • Encounter and cost","IV • The road ahead"}[Math.Min(3,Math.Max(0,(n-1)/3))];}
/// <summary>
/// Six household backgrounds; index i pairs with BackgroundHelp[i], so the two arrays must keep the
/// same order and length.
/// </summary>
public static readonly string[] Backgrounds = {
"Fishing household",
"Potter’s household",
"Weaver or cloth seller",
"Farmer’s household",
"Household worker",
"Merchant’s apprentice"};

/// <summary>
/// Prompt text for each background in the same order: the kind of work, then a tension over the
/// character's future that gives a starting thread.
/// </summary>
public static readonly string[] BackgroundHelp = {
"You mend nets, prepare catches, bargain, or work aboard a boat. A relative wants a larger venture. You wonder whether another life is possible.",
"Your hands know clay and firing. Taking over the workshop would provide a place in the community, but someone else has already decided what your future must be.",
"You prepare, weave, finish, or trade cloth. A distant opportunity promises independence. Accepting it would shift the care and work you share with others.",
"You tend crops or animals and help bring produce to market. A difficult season has narrowed your options. A neighbor needs help just when your own work is urgent.",
"You prepare food, keep stores, carry messages, or maintain a home. Others control much of your day. Name one trustworthy person and one realistic hope for greater choice.",
"You track goods, negotiate, or assist deliveries. Advancement is within reach, but your mentor asks you to overlook an unfair practice. What might honesty cost?"};
/// <summary>
/// Twelve entry titles, one per entry, indexed by entry number minus one. Titles[6] is "The
/// encounter", the entry Scripture handles as number 7.
/// </summary>
public static readonly string[] Titles={"The work of your hands","The life expected of you","Your own ambition","News along the road","A voice you trust","Room in the day","The encounter","The cost of listening","The darkness","The news of resurrection","Your response","The next faithful step"};
/// <summary>
/// Twelve milestones aligned with Titles. Index 5 (Entry 6) is where the route is chosen, and index
/// 6 (Entry 7) reads the route passage that Scripture builds. Indexes 8–10 carry the fixed
/// readings, and the last one hands off to the epilogue.
/// </summary>
public static readonly string[] Milestones={
"Draw a card. Place its problem within a normal working day. Show one thing you do well and one person who depends on it. Begin your journal with the smell, sound, or texture of the work.",
"Draw a card. Let someone in your household explain the future they imagine for you. Give their concern a fair hearing. What expectation will you accept, question, or renegotiate?",
"Draw a card. Make a provisional choice: stay in the trade, explore another path, or delay with a specific reason. Tell one person. Mark the consequence as a thread to revisit.",
"Draw a card. While dealing with its everyday concern, hear that Jesus is teaching. Choose who brings the news. Record what draws you and what you do not yet know; do not invent a quotation for Him.",
"Draw a card. Someone familiar wants to hear Jesus. Another person has a practical concern about it. What question would you carry with you? Avoid assuming every objection is malicious.",
"Choose one encounter route in the Encounter route selector. Draw a card and arrange responsibilities so you can be near that ministry setting. A setback complicates the arrangements but cannot prevent Entry 7; allow more time or accept help.",
"Read the passage for your chosen route in the Encounter route selector. Draw a card and place its concern at the edge of that setting or in the conversation afterward. Keep the biblical events intact. What challenges your assumptions? Write an initial response; it may deepen or change later.",
"Draw a card. Revisit the ambition from Entry 3 or a strained relationship. What does your encounter ask you to reconsider? Choose a concrete action. Resolve only its practical uncertainty; success is not proof that the choice was righteous.",
"Advance to the time of Jesus’ death. Read Luke 23:32-49. Be an unnamed observer at a distance, or receive the news afterward at home. Draw a card for a household concern during this grief and uncertainty. What expectation has been broken?",
"Read Luke 24:1-12. After the resurrection, receive the testimony through a fictional messenger or the believers around you. Draw a card for the everyday setting. What do you ask, fear, or begin to hope? Jesus’ resurrection is fixed, not a die result.",
"Advance beyond Pentecost. Read Acts 2:22-24, 32-41, and 42-47. Meet fictional believers in Jerusalem or hear their testimony later at home. Draw a card. Choose your character’s response: trust Jesus and join His followers; continue seeking; or turn away. State why. No roll decides this.",
"Draw a final card. If following Jesus, express that commitment in one practical act and name a next step in fellowship, learning, or baptism as appropriate to the story. If still seeking or turning away, show an honest consequence and the question that remains. Resolve the scene, then open Your Epilogue."};
/// <summary>
/// Fifty-two card names, thirteen per suit in the order Hearts, Diamonds, Clubs, Spades, with ranks
/// running A, 2–10, J, Q, K. An index is therefore suit*13 + rank. For example, 14 is "2 of
/// Diamonds" and 51 is "K of Spades". Entry.Card's default of -1 lies outside this 0–51 range.
/// </summary>
public static readonly string[] CardNames={"A of Hearts — A place at the table","2 of Hearts — Two futures","3 of Hearts — The absent chair","4 of Hearts — An old promise","5 of Hearts — Words at the well","6 of Hearts — A borrowed tool","7 of Hearts — A difficult apology","8 of Hearts — An unexpected companion","9 of Hearts — A household divided","10 of Hearts — Bread for one more","J of Hearts — The younger voice","Q of Hearts — The trusted friend","K of Hearts — The elder’s blessing","A of Diamonds — The inheritance","2 of Diamonds — Two prices","3 of Diamonds — The delayed payment","4 of Diamonds — A modest surplus","5 of Diamonds — The hidden debt","6 of Diamonds — The missing measure","7 of Diamonds — The better offer","8 of Diamonds — The cherished possession","9 of Diamonds — A gift with strings","10 of Diamonds — The day’s wages","J of Diamonds — The apprentice’s mistake","Q of Diamonds — The careful steward","K of Diamonds — The powerful customer","A of Clubs — The open road","2 of Clubs — A shared burden","3 of Clubs — Work before dawn","4 of Clubs — The broken tool","5 of Clubs — A change of route","6 of Clubs — A skill to share","7 of Clubs — An unfinished task","8 of Clubs — The unfamiliar method","9 of Clubs — The long walk","10 of Clubs — Hands enough","J of Clubs — The messenger","Q of Clubs — The capable neighbor","K of Clubs — The household’s future","A of Spades — The question at night","2 of Spades — The accusation","3 of Spades — An unwelcome delay","4 of Spades — A frightened neighbor","5 of Spades — The closed door","6 of Spades — An honest doubt","7 of Spades — The cost of truth","8 of Spades — A weary body","9 of Spades — The old resentment","10 of Spades — A night of waiting","J of Spades — The unguarded remark","Q of Spades — The witness","K of Spades — The demand"
};
/// <summary>
/// Card prompts parallel to CardNames, one per index. For example, CardTexts[14], the buyer asking
/// you to conceal a flaw, goes with "2 of Diamonds — Two prices". Any change to one array needs the
/// same change in the other.
/// </summary>
public static readonly string[] CardTexts={"Someone makes room for you when you expected exclusion. What do they notice about you? Decide whether to bring another overlooked person into the circle.","A relative describes the future they have planned for you. Which part is loving, and which part feels confining? Tell them one thing you actually want.","An ordinary task reminds your household of someone absent. Who carries their responsibilities now? Choose a small way to share that burden without pretending the loss is simple.","Someone remembers a promise you hoped was forgotten. What would honoring it cost now? Decide whether to keep it, renegotiate it honestly, or evade it.","A friend repeats a damaging story about someone you know. What do you truly know? Decide whether to challenge the gossip, investigate gently, or remain silent.","A family member damages something you depend upon. They expect your anger. What lies beneath your response: fear of poverty, wounded pride, or concern for them?","You recognize a hurt you caused. The injured person offers no easy reassurance. What can you acknowledge without defending yourself? Choose one practical act of repair.","Someone whose company you avoid offers help. What assumption about them is challenged? Decide how much trust is reasonable today, without claiming to know their heart.","Two people you love want incompatible things from you. Name the legitimate concern on each side. Make a decision and tell both what you can actually promise.","An unexpected visitor arrives at mealtime. Hospitality will disturb your plans. Who wants them welcomed, and who hesitates? Decide what welcome can honestly look like.","A younger neighbor asks a question the adults dismiss. Why does it unsettle you? Listen before answering; admit what you do not yet understand.","A dependable friend challenges the explanation you have given for your choices. What do they see that you avoid? Decide whether to hear them out.","An older relative offers approval on a condition you cannot comfortably accept. What do you hope their blessing would settle? Respond with both clarity and respect.","A tool, small sum, or share in the business is entrusted to you. What expectation comes with it? Decide what you owe the giver and what remains your choice.","A buyer offers more if you conceal a flaw. Who would bear the loss? Decide what to disclose before bargaining over the price.","Payment for completed work does not arrive. Is the customer unable to pay or avoiding you? Choose an approach that protects your household without inventing certainty.","There is a little more than you expected. Someone suggests saving it; another sees an urgent need. Choose a use and explain what you are trusting.","A relative reveals a debt that affects your plans. What kept them silent? Decide which responsibility is yours and what help you can realistically offer.","A measure or weight used in your trade is inaccurate. Correcting it could expose past unfairness. What repair will you attempt, and who should be told?","A new employer promises security far from home. What would you gain, and whom would your departure affect? Consider a plan beyond simply staying or running away.","Someone needs an object you treasure for reasons beyond its price. Would lending, sharing, or keeping it be wiser? Name the attachment your choice reveals.","A prosperous acquaintance offers assistance in exchange for loyalty. What future request do you suspect? Ask for clear terms before deciding whether to accept.","A worker expects payment while your own income remains uncertain. What arrangement would be fair? Consider whose household carries the risk of each possible answer.","A learner wastes costly material and tries to hide it. How will you address both the loss and the dishonesty? Remember what it was like to learn.","A skilled household manager shows you an overlooked way to share resources. It requires cooperation with someone difficult. Decide whether the benefit is worth that conversation.","An influential buyer demands special treatment at another person’s expense. What leverage do they hold? Choose your response before discovering whether they keep their business with you.","A necessary errand could take you beyond familiar streets. Who can cover your work? Decide what you hope to find that you have not admitted aloud.","Someone struggles with a load while you are already late. What can you actually do? Choose whether to stop, seek another helper, or continue.","An urgent task requires help at an inconvenient hour. Who usually does this unnoticed labor? Decide whether to join them and what you learn while working.","An essential tool fails. Repair, borrowing, and postponement each have a cost. Choose a practical solution and name the person whose cooperation it requires.","Your usual route is blocked. A detour brings you near a place or person you avoid. What made you reluctant to return? Decide how to proceed.","Someone asks you to teach a useful skill. Teaching will slow your own work. Decide what you can offer without making a promise you cannot keep.","You are invited somewhere important before your work is finished. Who would inherit the burden if you left? Make an arrangement, even if it means arriving late.","A newcomer works differently from your household. Their method may help, but you resent their confidence. Decide what to test before dismissing or adopting it.","Travel gives you time beside someone with different expectations. What do you ask that you would not ask at home? Let their answer complicate your first impression.","A task too large for one person becomes possible with cooperation. Whose contribution is easiest to overlook? Decide how credit and responsibility will be shared.","A young messenger brings a request with incomplete details. What must you verify before acting? Decide which question matters most and whom you will ask.","A neighbor whose labor you take for granted is unavailable. What falls apart? Choose something to learn or change before asking them to rescue the situation.","Someone asks you to commit to a long-term place in the family trade. What would a truthful commitment include? Consider how service might take shape either at home or away.","A quiet moment exposes the question beneath your ambition. What do you fear losing? Write it plainly before deciding what you will do tomorrow.","You are blamed for a mistake you did not make. Who has incomplete information? Choose how to seek the truth without moving the blame onto an easy target.","An important plan stalls beyond your control. Who suffers alongside you? Decide what remains possible while you wait, instead of treating delay as a verdict on your worth.","Someone’s fear makes them harsh toward others. You understand part of it. Decide how to offer care while refusing to excuse the harm they cause.","A person whose support you expected refuses your request. What reason do they give? Distinguish what they actually said from the rejection you imagine.","Someone asks a question you cannot answer. Are you tempted to pretend certainty? Choose an honest response and a person or passage you could return to.","Telling the truth could damage a useful relationship. What precisely needs to be said? Decide how to speak without either cruelty or concealment.","Fatigue makes an ordinary task difficult. Who might help if you asked? Choose a limit to honor today; accepting help need not end your purpose.","A familiar slight awakens an old grievance. What part belongs to today, and what belongs to the past? Choose a response that acknowledges the difference.","News about someone you love is delayed. What facts are known? Decide who you will stay beside while resisting the urge to turn every fear into certainty.","Someone mocks your changing priorities. Why does their opinion carry weight? Choose a reply, a question, or silence that you can stand behind afterward.","A person tells you what they saw, but their account challenges your assumptions. What can you ask respectfully? Separate their testimony from your imagined additions.","A person with authority pressures you to protect your standing at another’s expense. Name a truthful, proportionate response and the practical help you might need afterward."};
/// <summary>
/// Three encounter routes, each a label, an em dash and a passage reference. The index 0–2 is the
/// value Scripture takes as route and the value Journey.Route holds once a route is chosen.
/// </summary>
public static readonly string[] Routes={"Beside the boats — Luke 5:1–11","Near the table — Mark 2:13–17","Along the journey — Luke 8:1–3"};
/// <summary>
/// Reading guidance for each route, in the same order as Routes; Scripture appends it after the
/// route label for entry 7.
/// </summary>
public static readonly string[] RouteHelp={"Read of Jesus teaching from Simon’s boat, the catch, and the call. Imagine yourself among unnamed listeners or nearby workers. What challenges your trust in control, competence, or security?","Read Levi’s call and the meal with tax collectors and sinners. Imagine hearing about it or being near the gathering. Whom have you assumed is beyond welcome? What would receiving mercy mean?","Read of the men and women accompanying Jesus and the women supporting His ministry. Imagine yourself near this community. What could your skills contribute? What draws you closer or makes you hesitate?"};
/// <summary>
/// The three final responses, the same options listed in Milestones[10] for Entry 11.
/// </summary>
public static readonly string[] Responses={"Trust Jesus and join His followers","Continue seeking","Turn away"};}
}
