public enum PartyReqEnum { RequiredPartyMembers, AllLivePartyMembers }
