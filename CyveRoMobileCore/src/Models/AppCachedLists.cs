/*
 * Simple row and key models for cached lists. ObjectId identifies an object by its Id and
 * ObjectType together. Its Equals and GetHashCode both turn a null part into an empty string and
 * write that value back into the instance, so null and empty compare and hash alike.
 */
using DMA.Common.Models;
using System.Globalization;

namespace CyveRo.Mobile.Core.Models
{
    public class BaseLine
    {
        public string Asset { get; set; }

        public string Code { get; set; }

        public string Id { get; set; }

        public bool IsInError { get; set; }

        public bool IsToSync { get; set; }

        public string ObjectType { get; set; }

        public string Title { get; set; }
    }

    public class IdCodeNameModel
    {
        public string Code { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[IdCodeNameModel: Id={0}, Code={1}, Name={2}]", Id, Code, Name);
        }
    }

    public class ObjectId
    {
        public string Id { get; set; } = string.Empty;

        public string ObjectType { get; set; } = string.Empty;

        /// <summary>
        /// Normalizes both sides, so comparing also changes the argument passed in.
        /// </summary>
        public override bool Equals(object obj)
        {
            ObjectId other = obj as ObjectId;

            if (other == null)
                return false;
            else
            {
                Id = Id ?? string.Empty;
                ObjectType = ObjectType ?? string.Empty;
                other.Id = other.Id ?? string.Empty;
                other.ObjectType = other.ObjectType ?? string.Empty;

                return Id == other.Id && ObjectType == other.ObjectType;
            }
        }

        public override int GetHashCode()
        {
            Id = Id ?? string.Empty;
            ObjectType = ObjectType ?? string.Empty;

            // Summing the two hashes makes Id "a", ObjectType "b" hash the same as Id "b",
            // ObjectType "a"; Equals still tells them apart.
            return Id.GetHashCode() + ObjectType.GetHashCode();
        }
    }
}
