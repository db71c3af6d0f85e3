/*
 * Base types for externalizable messages: Dto gives every message a field-dump ToString, DtoList
 * reads an untyped list, and ListReplyDto<T> reads a list of one reply type.
 */
using com.zalrotor.airong.utils.reflection;
using ucss.amf;
using System.Collections.Generic;

namespace com.zalrotor.domain.domain.remoting
{
	public abstract class Dto : IExternalizable
	{
		public abstract void ReadExternal(IDataInput input);

		public abstract void WriteExternal(IDataOutput output);
		
		public override string ToString()
		{
			return FieldPrinter.ToString(this);
		}
	}

	public class DtoList : ReplyDto
	{
		public List<Dto> dtos;
		
		public override void ReadExternal(IDataInput input)
		{
			dtos = input.ReadList<Dto>();
		}
	}

	public abstract class ListReplyDto<T> : ReplyDto where T : ReplyDto
	{
		public List<T> list;

		/// <summary>
		/// Prints the type name and item count, for example "Name[3]"; a null list shows 0.
		/// </summary>
		public override string ToString() => $"{GetType().Name}[{list?.Count??0}]";

		public override void ReadExternal(IDataInput input)
		{
			list = input.ReadList<T>();
		}
	}
}
