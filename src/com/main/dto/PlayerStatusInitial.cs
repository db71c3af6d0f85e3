/*
 * Extends PlayerStatus with the player's name, read and written after all PlayerStatus fields.
 * CharacterController.CreateCharacter builds a remote character from it, choosing the prefab by
 * its skin.
 */
using ucss.amf;

namespace com.main.dto
{
    public class PlayerStatusInitial : PlayerStatus
    {
        public override string ToString() => $"[PLAYER INITIAL STATUS] PID: {pid} NAME: {name} WEAPON: {weapon} SKIN: {skin} X: {x} Y: {y}";
        public string name { get; private set; }

        public PlayerStatusInitial() { }

        public PlayerStatusInitial(short x, short y, byte skin, byte weapon, string name) : base(x, y, skin, weapon)
        {
            this.name = name;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            name = input.Read<string>();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.Write(name);
        }
    }

}
