// Stand-in for the game server's battle replays: an arena battle's record uploaded in pieces and served back in frames.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The size of a frame that 9,902 serves (the client's ArenaBattleLogCtrl asks frames of it).
        const int ReplayFrameSize = 2000;

        // Pieces of records being uploaded, by battle id, until their end marker.
        readonly Dictionary<string, SortedDictionary<long, string>> _replayPieces = new Dictionary<string, SortedDictionary<long, string>>();

        // 9,901 (no reply): a piece of a battle's record from the attacker's client: battle_record
        // "head" (frame_id -1) starts it, frame_id 0, 1, ... are its pieces, "end" (frame_id -1)
        // keeps the whole record with the arena battle.
        [Command("9,901")]
        Reply UploadReplay(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["battle_id"].ToString(), record = req["battle_record"].ToString();
            long frame = Convert.ToInt64(req["frame_id"]);
            lock (_replayPieces)
            {
                if (frame == -1 && record == "head") _replayPieces[id] = new SortedDictionary<long, string>();
                else if (frame >= 0 && _replayPieces.TryGetValue(id, out SortedDictionary<long, string> pieces)) pieces[frame] = record;
                else if (frame == -1 && record == "end" && _replayPieces.Remove(id, out pieces))
                {
                    lock (ArenaLock)
                    {
                        Dictionary<string, object> state = Store.GetState(ArenaBattles);
                        Dictionary<string, object> battles = state.TryGetValue("battles", out object b) ? (Dictionary<string, object>)b : new Dictionary<string, object>();
                        if (battles.TryGetValue(id, out object o) && ((Dictionary<string, object>)o)["attacker"].ToString() == player["player_id"].ToString())
                        {
                            ((Dictionary<string, object>)o)["record"] = string.Concat(pieces.Values);
                            Store.SaveState(ArenaBattles, state);
                        }
                    }
                }
            }
            return null;
        }

        string ReplayRecord(string battleId)
        {
            Dictionary<string, object> state = Store.GetState(ArenaBattles);
            Dictionary<string, object> battles = state.TryGetValue("battles", out object b) ? (Dictionary<string, object>)b : new Dictionary<string, object>();
            return battles.TryGetValue(battleId, out object o) && ((Dictionary<string, object>)o).TryGetValue("record", out object r) ? r.ToString() : null;
        }

        // 9,905: the length of a battle's record (with_param its id); no replay_length when none was
        // uploaded.
        [Command("9,905")]
        Reply ReplayLength(Dictionary<string, object> req)
        {
            string record = ReplayRecord(req["with_param"].ToString());
            Dictionary<string, object> body = new Dictionary<string, object>();
            if (record != null) body["replay_length"] = record.Length;
            return new Reply { Body = body };
        }

        // 9,902: frame frame_id of a battle's record (battle_id), frame_id -1 past its end.
        [Command("9,902")]
        Reply DownloadReplay(Dictionary<string, object> req)
        {
            string record = ReplayRecord(req["battle_id"].ToString()) ?? string.Empty;
            long frame = Convert.ToInt64(req["frame_id"]);
            Dictionary<string, object> body = new Dictionary<string, object> { { "frame_id", -1 }, { "battle_record", string.Empty } };
            if (frame >= 0 && frame * ReplayFrameSize < record.Length)
            {
                body["frame_id"] = frame;
                body["battle_record"] = record.Substring((int)frame * ReplayFrameSize, (int)Math.Min(ReplayFrameSize, record.Length - frame * ReplayFrameSize));
            }
            return new Reply { Body = body };
        }
    }
}
