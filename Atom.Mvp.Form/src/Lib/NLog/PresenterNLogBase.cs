using Atom.Core.EventArguments;
using Atom.Core.Listener;
using System;
using System.Globalization;

namespace Atom.Mvp.Form.Lib.NLog
{
    /// <summary>
    /// Le PresenterNLogBase est une classe abstraite permettant à toutes implementations de
    /// realiser l'affiçhage des logs. Il permet donc l'affichage des logs avec la classe du Core
    /// permettant de recuperer les logs depuis son infrastructure Nlog. Il permet aussi l'affichage
    /// à partir d'un autre type d'infrastructure de logs
    /// </summary>
    /// <typeparam name="T">Vue permettant d'afficher les logs</typeparam>
    public abstract class PresenterNLogBase<T>: Presenter<T>, IPresenterNLog
        where T : class, IViewNLog
    {
        #region Champs non publics

        /// <summary>
        /// Resolved from the container in every constructor, so it is set before any derived method
        /// runs.
        /// </summary>
        protected IServiceListening _srvListening;


        #endregion

        #region Methodes heritées

        public abstract override void Refresh();

        public abstract void InitLog();


        #endregion

        #region Constructeurs 

        /// <summary>
        /// Permet d'initialiser le presenter NLog en recuperant son infrastructure logs
        /// </summary>
        protected PresenterNLogBase()
        {
            SetInfoNLog();

        }

        /// <summary>
        /// Permet d'initialiser le presenter NLog avec sa vue
        /// </summary>
        /// <param name="view">Vue pour afficher les logs</param>
        protected PresenterNLogBase(T view) : base(view)
        {
            SetInfoNLog();
        }
        #endregion

        #region Methodes publiques

        /// <summary>
        /// Permet de reinitialiser les logs de la vue
        /// </summary>
        public virtual void ClearLog()
        {
            // Flushes the listening service only; the view is cleared by the view itself.
            _srvListening.Flush();

        }

        #endregion

        #region Methodes privees

        /// <summary>
        /// Permet de reinitialiser les données de NLog
        /// </summary>
        private void SetInfoNLog()
        {
            _srvListening = (IServiceListening)Kernel.Resolve(typeof(IServiceListening));
        }

        /// <summary>
        /// Permet d'ecrire dans la vue les logs
        /// </summary>
        /// <param name="message">Message a ecrire</param>
        protected void WriteMessage(string message)
        {
            //There are 3 fields :
            //timestamp;level;message

            var nlogCoreMessage = message.Split(';');
            // Lines with fewer than three fields are dropped silently. Extra fields are ignored,
            // so a message holding ';' is cut at its first ';'.
            if (nlogCoreMessage.Length >= 3)
            {
                // The timestamp is parsed with the invariant culture. For example, "2020-01-02
                // 10:00:00;Info;Started" gives the level "Info" and the message "Started". A line
                // whose timestamp does not parse is dropped.
                DateTime time;
                try
                {
                    time = DateTime.Parse(nlogCoreMessage[0], CultureInfo.InvariantCulture);
                }
                catch (ArgumentNullException)
                {
                    return;
                }
                catch (FormatException)
                {
                    return;
                }

                var level = nlogCoreMessage[1];
                var msg = nlogCoreMessage[2];


                IViewNLog view = View;
                if (view == null)
                    return;
                view.AddNewMessage(time, level, msg);
            }
        }

        #endregion

    }
}
