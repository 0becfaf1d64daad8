/*
 * Data-contract root of a saved journey: answer arrays of fixed size, Provision and Strain
 * starting at 3 and 0, a Route of -1 that Content.Scripture treats as unchosen, the undrawn deck
 * as card indices, the entries and the epilogue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
namespace TheWay {
 [DataContract]
 public class Journey {
  [DataMember] public int Schema=1;
  [DataMember] public string ContentVersion="book-v0.1";
  [DataMember] public string Id=Guid.NewGuid().ToString("N");
  [DataMember] public string SavedUtc="";
  [DataMember] public string[] Character=new string[10];
  [DataMember] public string[] People=new string[12];
  [DataMember] public string[] Threads=new string[3];
  [DataMember] public string ThreadHistory="";
  [DataMember] public int Provision=3,Strain=0,Stage=0,Route=-1;
  [DataMember] public bool Muted;
  [DataMember] public List<int> Deck=new List<int>();
  [DataMember] public List<Entry> Entries=new List<Entry>();
  [DataMember] public string Epilogue="";
 }
}
