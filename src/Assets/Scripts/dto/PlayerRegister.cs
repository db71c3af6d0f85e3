/*
 * Adds a name to the base player message and serializes it after the base fields. Reader and
 * writer must keep that order: base data first, then one UTF string.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace Assets.Scripts.dto
{
    public class PlayerRegister : PlayerDto
    {
        public string name { get; private set; }

        public PlayerRegister() { }

        public PlayerRegister(string name)
        {
            this.name = name;
        }

        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            name = input.ReadUTF();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteUTF(name);
        }
    }
}
