/*
 * Holds an object's type, code and description, all set by the constructor, along with a new code
 * that starts empty and is assigned separately.
 */
using System;

namespace TALLANIX.View
{
    public class ActionContainer
    {
        public String ObjectType = "";
        public String ObjectCode = "";
        public String ObjectDescription = "";
        public string ObjectNewCode = "";

        public ActionContainer(String objectType, String objectCode, String objectDesc)
        {
            this.ObjectType = objectType;
            this.ObjectCode = objectCode;
            this.ObjectDescription = objectDesc;
        }
    }
}
