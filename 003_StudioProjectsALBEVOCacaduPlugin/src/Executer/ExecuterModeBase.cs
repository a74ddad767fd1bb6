/*
 * Default base for executer modes. It reports a minimum of zero extra arguments and leaves
 * Description, ModeParameters, ModeParametersExample and Run throwing NotImplementedException, so
 * a working mode overrides those. Subclasses can call ValidateMinimalAdditionalArgsCount at the
 * start of Run to reject an argument array that is too short.
 */
using System;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Executer
{
    public class ExecuterModeBase : IExecuterMode
    {
        /// <summary>
        /// Zero by default, so the check below accepts any non-null array, including an empty one;
        /// an override raises this minimum.
        /// </summary>
        public virtual uint MinimalAdditionalArgsCount
        {
            get
            {
                return 0;
            }
            private set
            {
                throw new NotImplementedException();
            }
        }

        public virtual string Description
        {
            get
            {
                throw new NotImplementedException();
            }
            private set
            {
                throw new NotImplementedException();
            }
        }

        public virtual string ModeParameters
        {
            get
            {
                throw new NotImplementedException();
            }
            private set
            {
                throw new NotImplementedException();
            }
        }

        public virtual string ModeParametersExample
        {
            get
            {
                throw new NotImplementedException();
            }
            private set
            {
                throw new NotImplementedException();
            }
        }

        public virtual void Run(string[] args)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the virtual MinimalAdditionalArgsCount, so if an override returns 2, a one-element
        /// array throws ArgumentException with the caller's message. A null array throws whatever
        /// the count is.
        /// </summary>
        protected void ValidateMinimalAdditionalArgsCount(string[] args, string errorMessage)
        {
            if (args == null || args.Length < MinimalAdditionalArgsCount)
            {
                throw new ArgumentException(errorMessage);
            }
        }
    }
}
