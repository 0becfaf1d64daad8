/*
 * Serializable record of one journal entry: its card index (-1 by default), its roll, progress
 * flags, track values before and after, and the player's written text.
 */
using System.Runtime.Serialization;
namespace TheWay {
 [DataContract]
 public class Entry {
  [DataMember] public int Number;
  [DataMember] public int Card=-1;
  [DataMember] public int Roll;
  [DataMember] public bool Resolved;
  [DataMember] public bool Complete;
  [DataMember] public bool ScriptureRead;
  [DataMember] public bool RecoveryDone;
  [DataMember] public string Recovery="";
  [DataMember] public int BeforeP,BeforeS,AfterP,AfterS;
  [DataMember] public string Choice="",Intent="",Risk="",Consequence="",Journal="",Response="";
 }
}
