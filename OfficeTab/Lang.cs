/*
 * Translates interface strings into three languages by looking up a key in a table whose arrays
 * hold one text per language, in the same order as Codes. The active language is one shared code
 * in _current. It is chosen from the Windows UI culture when the class is first used and can be
 * changed through Current, which accepts only codes listed in Codes. T reads that shared code on
 * every call, so changing Current affects all later lookups without reloading anything, though
 * texts already placed on controls stay as they were. Unknown keys come back unchanged instead of
 * failing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace OfficeTab
{
    /// <summary>
    /// Localizare minimă: română / rusă / engleză, detectată din cultura Windows.
    /// </summary>
    internal static class Lang
    {
        /// <summary>
        /// This order is the column order of every array in Texts: "ro" is index 0, "ru" is 1 and
        /// "en" is 2. T also hard-codes 2 as its fallback. Adding or reordering a code means
        /// updating every array in Texts and that fallback together; otherwise lookups silently
        /// return another language's text.
        /// </summary>
        public static readonly string[] Codes = { "ro", "ru", "en" };
        /// <summary>
        /// Display names match Codes index by index, so Names[i] labels Codes[i]. Each name is
        /// spelled in its own language, so it reads the same whatever language is active. Keep both
        /// arrays the same length.
        /// </summary>
        public static readonly string[] Names = { "Română", "Русский", "English" };

        /// <summary>
        /// Static field initializers run in the order they appear, so this runs before Texts is
        /// built. Detect only reads the culture, which is why it works here; anything called from
        /// this initializer must not touch Texts, which is still null at that point. The value is
        /// captured once, when the class is first used, and later culture changes do not update it.
        /// </summary>
        private static string _current = Detect();

        /// <summary>
        /// Active language code, shared by the whole process. Reading it always yields one of the
        /// entries in Codes, because both Detect and the setter produce only listed codes. The
        /// backing field is a plain static with no locking.
        /// </summary>
        public static string Current
        {
            get { return _current; }
            // Any value not found in Codes is replaced by "en" before it is stored. Setting "ru"
            // stores "ru", while "RU", "de" or null all store "en", because Array.IndexOf uses
            // exact, case-sensitive string equality.
            set { _current = Index(value) >= 0 ? value : "en"; }
        }

        /// <summary>
        /// Maps the current UI culture to one of the supported codes without changing Current. To
        /// re-detect after a culture change, a caller must assign the result back through Current.
        /// Anything that is neither Romanian nor Russian ends up as English.
        /// </summary>
        public static string Detect()
        {
            // Uses the UI culture rather than the formatting culture, so the interface follows the
            // Windows display language even when number and date formats belong to another region.
            // Only the two-letter ISO 639 part is compared, so regional cultures such as "ro-RO"
            // or "ru-UA" reduce to their base language.
            string two = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // "mo" is the retired ISO 639-1 code for Moldavian; treating it as Romanian gives a
            // culture that reports that code the Romanian texts.
            if (two == "ro" || two == "mo") return "ro";
            // Only the neutral code is checked, so every Russian regional culture maps here.
            if (two == "ru") return "ru";
            // Every other language ends up here, including the invariant culture (which reports
            // "iv"), so the result is always a member of Codes.
            return "en";
        }

        /// <summary>
        /// Linear search over three entries that returns -1 when the code is absent or null. It is
        /// used both to validate assignments to Current and to pick the column in T.
        /// </summary>
        static int Index(string code) { return Array.IndexOf(Codes, code); }

        /// <summary>
        /// Returns the text for key in the active language. For example, with Current set to "en",
        /// T("Exit") finds the array for "Exit", Index("en") gives 2, and the third entry, "Exit",
        /// is returned. The result is the raw template: entries such as "UpdIntro",
        /// "UpdDownloading" and "UpdUpToDate" hold {0} or {1} placeholders that the caller must
        /// fill with string.Format. Some entries also contain "\n" line breaks meant to be shown as
        /// written.
        /// </summary>
        public static string T(string key)
        {
            // TryGetValue sets this to null when the key is missing, so it must not be indexed
            // before the check below.
            string[] vals;
            // A missing key returns the key itself, so a mistyped or untranslated key appears as
            // its own name in the interface instead of throwing. Keys are matched with the
            // dictionary's default case-sensitive comparer, so "exit" does not find "Exit". A null
            // key is not handled here: Dictionary.TryGetValue throws ArgumentNullException for it.
            if (!Texts.TryGetValue(key, out vals)) return key;
            // The shared code is read once into i, so this lookup uses a single language even if
            // Current changes during the call.
            int i = Index(_current);
            // The index is never negative while _current is set only through Detect and the
            // setter, but the guard still falls back to column 2, English, rather than indexing
            // with -1. Every array in Texts must hold exactly three entries in ro, ru, en order. A
            // shorter array throws IndexOutOfRangeException for the missing language, and a
            // misordered one shows the wrong language without any error.
            return vals[i < 0 ? 2 : i];
        }

        // ro, ru, en
        static readonly Dictionary<string, string[]> Texts = new Dictionary<string, string[]>
        {
            { "ShowBar", new[] { "Afișează bara de tab-uri", "Показывать панель вкладок", "Show the tab bar" } },
            { "ModeUnderRibbon", new[] { "Sub panglică (în Excel, Word și PowerPoint)", "Под лентой (в Excel, Word и PowerPoint)", "Under the ribbon (in Excel, Word and PowerPoint)" } },
            { "ModeDockedTop", new[] { "Andocată sus pe ecran (rezervă spațiu)", "Закреплена вверху экрана (резервирует место)", "Docked at the top of the screen (reserves space)" } },
            { "ModeFloating", new[] { "Plutitoare", "Плавающая", "Floating" } },
            { "GroupByApp", new[] { "Grupează tab-urile pe aplicație (Excel / Word / PowerPoint)", "Группировать вкладки по приложению (Excel / Word / PowerPoint)", "Group tabs by app (Excel / Word / PowerPoint)" } },
            { "AlwaysOnTop", new[] { "Mereu deasupra (mod plutitor)", "Поверх всех окон (плавающий режим)", "Always on top (floating mode)" } },
            { "HideWhenEmpty", new[] { "Ascunde bara când nu e niciun document", "Скрывать панель, если нет документов", "Hide the bar when no document is open" } },
            { "Autostart", new[] { "Pornește odată cu Windows", "Запускать вместе с Windows", "Start with Windows" } },
            { "Language", new[] { "Limbă", "Язык", "Language" } },
            { "About", new[] { "Despre Office Tab…", "О программе Office Tab…", "About Office Tab…" } },
            { "Exit", new[] { "Ieșire", "Выход", "Exit" } },
            { "TrayText", new[] { "Office Tab – tab-uri pentru Excel, Word, PowerPoint", "Office Tab – вкладки для Excel, Word, PowerPoint", "Office Tab – tabs for Excel, Word, PowerPoint" } },
            { "NoDocuments", new[] { "Niciun document Excel / Word / PowerPoint deschis", "Нет открытых документов Excel / Word / PowerPoint", "No Excel / Word / PowerPoint document open" } },
            { "AlreadyRunning", new[] { "Office Tab rulează deja (vezi iconița din tray).", "Office Tab уже запущен (см. значок в трее).", "Office Tab is already running (see the tray icon)." } },
            { "ErrorHappened", new[] { "Office Tab a întâlnit o eroare:", "В Office Tab произошла ошибка:", "Office Tab ran into an error:" } },
            { "ErrorDetails", new[] { "Detalii în:", "Подробности в:", "Details in:" } },
            { "AboutDesc", new[] { "Tab-uri pentru documentele deschise în Excel, Word și PowerPoint.\nNu instalează nimic în Office și nu folosește add-in-uri.",
                                    "Вкладки для открытых документов Excel, Word и PowerPoint.\nНичего не устанавливает в Office и не использует надстройки.",
                                    "Tabs for the documents open in Excel, Word and PowerPoint.\nInstalls nothing into Office and uses no add-ins." } },
            { "Version", new[] { "Versiunea", "Версия", "Version" } },
            { "Website", new[] { "Site", "Сайт", "Website" } },
            { "Contact", new[] { "Contact", "Контакты", "Contact" } },
            { "Close", new[] { "Închide", "Закрыть", "Close" } },
            { "SetupTitle", new[] { "Instalare Office Tab", "Установка Office Tab", "Office Tab Setup" } },
            { "SetupIntro", new[] { "Office Tab va fi instalat pentru utilizatorul curent (nu sunt necesare drepturi de administrator).",
                                     "Office Tab будет установлен для текущего пользователя (права администратора не нужны).",
                                     "Office Tab will be installed for the current user (no administrator rights needed)." } },
            { "SetupFolder", new[] { "Folder de instalare:", "Папка установки:", "Install folder:" } },
            { "SetupDesktop", new[] { "Scurtătură pe desktop", "Ярлык на рабочем столе", "Desktop shortcut" } },
            { "SetupAutostart", new[] { "Pornește odată cu Windows", "Запускать вместе с Windows", "Start with Windows" } },
            { "SetupLaunch", new[] { "Pornește Office Tab la final", "Запустить Office Tab после установки", "Launch Office Tab when done" } },
            { "SetupInstall", new[] { "Instalează", "Установить", "Install" } },
            { "SetupCancel", new[] { "Anulează", "Отмена", "Cancel" } },
            { "SetupDone", new[] { "Office Tab a fost instalat.", "Office Tab установлен.", "Office Tab has been installed." } },
            { "SetupFailed", new[] { "Instalarea nu a reușit:", "Не удалось установить:", "Setup failed:" } },
            { "UninstallConfirm", new[] { "Dezinstalezi Office Tab?", "Удалить Office Tab?", "Uninstall Office Tab?" } },
            { "UninstallDone", new[] { "Office Tab a fost dezinstalat.", "Office Tab удалён.", "Office Tab has been uninstalled." } },
            { "Yes", new[] { "Da", "Да", "Yes" } },
            { "No", new[] { "Nu", "Нет", "No" } },
            { "Maybe", new[] { "Poate", "Возможно", "Maybe" } },

            // Meniul: feedback, privacy, suport, update
            { "MenuFeedback", new[] { "Spune-ne părerea ta…", "Оставить отзыв…", "Send feedback…" } },
            { "MenuPrivacy", new[] { "Confidențialitate și date…", "Конфиденциальность и данные…", "Privacy & data…" } },
            { "MenuSupport", new[] { "Ajutor / raportează o problemă…", "Помощь / сообщить о проблеме…", "Help / report a problem…" } },
            { "MenuUpdate", new[] { "Caută actualizări…", "Проверить обновления…", "Check for updates…" } },

            { "UpdTitle", new[] { "Versiune nouă Office Tab", "Новая версия Office Tab", "New Office Tab version" } },
            { "UpdIntro", new[] { "Este disponibilă versiunea {0} (ai {1}). Actualizarea durează câteva secunde: aplicația se închide, se instalează versiunea nouă și pornește la loc. Documentele din Excel nu sunt atinse.",
                                   "Доступна версия {0} (у вас {1}). Обновление занимает несколько секунд: приложение закроется, установится новая версия и запустится снова. Документы Excel не затрагиваются.",
                                   "Version {0} is available (you have {1}). Updating takes a few seconds: the app closes, the new version installs and starts again. Your Excel documents are not touched." } },
            { "UpdNotes", new[] { "Ce e nou:", "Что нового:", "What's new:" } },
            { "UpdNow", new[] { "Actualizează acum", "Обновить сейчас", "Update now" } },
            { "UpdLater", new[] { "Mai târziu", "Позже", "Later" } },
            { "UpdDownloading", new[] { "Se descarcă… {0}%", "Загрузка… {0}%", "Downloading… {0}%" } },
            { "UpdFailed", new[] { "Actualizarea nu a reușit:", "Не удалось обновить:", "The update failed:" } },
            { "UpdUpToDate", new[] { "Ai cea mai nouă versiune ({0}).", "У вас последняя версия ({0}).", "You have the latest version ({0})." } },
            { "UpdCheckFailed", new[] { "Nu am putut verifica actualizările:", "Не удалось проверить обновления:", "Could not check for updates:" } },

            { "ErrTitle", new[] { "Office Tab a întâlnit o problemă", "В Office Tab возникла проблема", "Office Tab ran into a problem" } },
            { "ErrIntro", new[] { "Ne pare rău. Poți continua să lucrezi, aplicația rămâne pornită. Dacă ne spui ce făceai, reparăm mai repede.",
                                   "Приносим извинения. Можно продолжать работу, приложение остаётся запущенным. Если расскажете, что вы делали, мы исправим быстрее.",
                                   "Sorry about that. You can keep working, the app stays running. Telling us what you were doing helps us fix it faster." } },
            { "SupTitle", new[] { "Ajutor Office Tab", "Помощь Office Tab", "Office Tab help" } },
            { "SupIntro", new[] { "Ceva nu merge cum trebuie? Descrie problema și o primim direct la Brightleaf Labs. Îți răspundem la e-mail dacă îl lași.",
                                   "Что-то работает не так? Опишите проблему, и она попадёт напрямую в Brightleaf Labs. Ответим на e-mail, если вы его укажете.",
                                   "Something not working right? Describe the problem and it goes straight to Brightleaf Labs. We reply by email if you leave one." } },
            { "RepWhat", new[] { "Ce făceai când a apărut problema?", "Что вы делали, когда возникла проблема?", "What were you doing when it happened?" } },
            { "RepDescribe", new[] { "Descrie problema", "Опишите проблему", "Describe the problem" } },
            { "RepDetails", new[] { "Include detalii tehnice (versiunea aplicației și a Windows, mesajul de eroare, jurnalul aplicației). Fără documente sau date personale.",
                                     "Приложить технические детали (версии приложения и Windows, сообщение об ошибке, журнал приложения). Без документов и личных данных.",
                                     "Include technical details (app and Windows versions, the error message, the app log). No documents or personal data." } },
            { "RepOpenLog", new[] { "Vezi jurnalul aplicației", "Открыть журнал приложения", "View the app log" } },
            { "RepSend", new[] { "Trimite raportul", "Отправить отчёт", "Send report" } },
            { "RepSent", new[] { "Mulțumim! Raportul a fost trimis (sau va fi trimis când există conexiune).", "Спасибо! Отчёт отправлен (или будет отправлен при появлении соединения).", "Thank you! The report has been sent (or will be sent when there is a connection)." } },

            // Privacy & data + consent
            { "PrivTitle", new[] { "Confidențialitate și date", "Конфиденциальность и данные", "Privacy & data" } },
            { "PrivWhat", new[] { "Office Tab este gratuit și nu trimite nimic fără acordul tău. Dacă ești de acord, trimite către Brightleaf Labs:\n• la instalare și apoi săptămânal: un identificator aleator al instalării, versiunea aplicației și a Windows, limba, țara (dedusă din conexiune; adresa IP nu se păstrează);\n• statistici de utilizare: zile și minute de folosire, clickuri pe tab-uri, închideri, mutări, modul barei;\n• datele de contact, doar dacă le completezi tu.\nNiciodată: numele sau conținutul documentelor, ce tastezi, numele de utilizator sau de calculator.\nPoți opri trimiterea sau cere ștergerea datelor de aici, oricând.",
                                   "Office Tab бесплатен и ничего не отправляет без вашего согласия. Если вы согласны, он отправляет в Brightleaf Labs:\n• при установке и затем еженедельно: случайный идентификатор установки, версию приложения и Windows, язык, страну (определяется по соединению; IP-адрес не сохраняется);\n• статистику использования: дни и минуты работы, клики по вкладкам, закрытия, перемещения, режим панели;\n• контактные данные — только если вы сами их заполните.\nНикогда: названия или содержимое документов, то, что вы печатаете, имя пользователя или компьютера.\nЗдесь вы в любой момент можете отключить отправку или запросить удаление данных.",
                                   "Office Tab is free and sends nothing without your consent. If you agree, it sends to Brightleaf Labs:\n• at install and then weekly: a random installation identifier, the app and Windows versions, language, country (derived from the connection; the IP address is not stored);\n• usage statistics: days and minutes of use, tab clicks, closes, moves, bar mode;\n• contact details, only if you fill them in yourself.\nNever: document names or contents, what you type, your user or computer name.\nYou can stop sending or request deletion of your data here, at any time." } },
            { "PrivId", new[] { "Identificator instalare:", "Идентификатор установки:", "Installation identifier:" } },
            { "PrivDelete", new[] { "Șterge datele mele de pe server", "Удалить мои данные с сервера", "Delete my data from the server" } },
            { "PrivDeleteConfirm", new[] { "Trimitem o cerere de ștergere a tuturor datelor acestei instalări și oprim orice trimitere. Continui?",
                                            "Мы отправим запрос на удаление всех данных этой установки и прекратим отправку. Продолжить?",
                                            "We will send a request to delete all data of this installation and stop sending anything. Continue?" } },
            { "PrivDeleted", new[] { "Cererea de ștergere a fost trimisă. Nu se mai trimite nimic.", "Запрос на удаление отправлен. Больше ничего не отправляется.", "The deletion request has been sent. Nothing is sent anymore." } },

            { "RegTitle", new[] { "Bun venit în Office Tab", "Добро пожаловать в Office Tab", "Welcome to Office Tab" } },
            { "RegIntro", new[] { "Aplicația este gratuită. Am vrea să știm cine o folosește, ca s-o îmbunătățim și să putem ține legătura. Toate câmpurile sunt opționale; poți închide fereastra fără să completezi nimic.",
                                   "Приложение бесплатное. Нам хотелось бы знать, кто им пользуется, чтобы улучшать его и оставаться на связи. Все поля необязательны; окно можно закрыть, ничего не заполняя.",
                                   "The app is free. We would like to know who uses it, so we can improve it and stay in touch. Every field is optional; you can close this window without filling in anything." } },
            { "RegFirstName", new[] { "Prenume", "Имя", "First name" } },
            { "RegLastName", new[] { "Nume", "Фамилия", "Last name" } },
            { "RegEmail", new[] { "E-mail", "E-mail", "Email" } },
            { "RegPhone", new[] { "Telefon", "Телефон", "Phone" } },
            { "RegRole", new[] { "Funcție", "Должность", "Job title" } },
            { "RegOrgName", new[] { "Organizație", "Организация", "Organization" } },
            { "RegUse", new[] { "Utilizare:", "Использование:", "Use:" } },
            { "RegPersonal", new[] { "personală", "личное", "personal" } },
            { "RegOrganization", new[] { "în organizație", "в организации", "in an organization" } },
            { "RegConsentContact", new[] { "Sunt de acord să fiu contactat(ă) de Brightleaf Labs prin e-mail sau telefon, despre Office Tab (noutăți, întrebări). Pot renunța oricând.",
                                            "Согласен(на), чтобы Brightleaf Labs связывалась со мной по e-mail или телефону по поводу Office Tab (новости, вопросы). Могу отказаться в любой момент.",
                                            "I agree that Brightleaf Labs may contact me by email or phone about Office Tab (news, questions). I can opt out at any time." } },
            { "RegConsentStats", new[] { "Trimite statistici anonime de utilizare (versiuni, limbă, țară, timp de folosire, clickuri pe tab-uri). Niciodată numele sau conținutul documentelor.",
                                          "Отправлять анонимную статистику использования (версии, язык, страна, время работы, клики по вкладкам). Никогда — названия или содержимое документов.",
                                          "Send anonymous usage statistics (versions, language, country, time used, tab clicks). Never document names or contents." } },
            { "RegPrivacyLink", new[] { "Ce date trimitem și de ce", "Какие данные мы отправляем и зачем", "What we send and why" } },
            { "RegSend", new[] { "Trimite", "Отправить", "Send" } },
            { "RegLater", new[] { "Mai târziu", "Позже", "Later" } },
            { "RegNo", new[] { "Nu, mulțumesc", "Нет, спасибо", "No, thanks" } },
            { "RegThanks", new[] { "Mulțumim!", "Спасибо!", "Thank you!" } },

            // Feedback
            { "FbTitle", new[] { "Părerea ta despre Office Tab", "Ваше мнение об Office Tab", "Your opinion of Office Tab" } },
            { "FbIntro", new[] { "Folosești Office Tab de ceva vreme. Două minute din timpul tău ne ajută să o facem mai bună.",
                                  "Вы пользуетесь Office Tab уже некоторое время. Две минуты вашего времени помогут сделать его лучше.",
                                  "You have been using Office Tab for a while. Two minutes of your time help us make it better." } },
            { "FbRating", new[] { "Cum ți se pare aplicația?", "Как вам приложение?", "How do you like the app?" } },
            { "FbRatingHint", new[] { "1 = slab, 5 = excelent", "1 = плохо, 5 = отлично", "1 = poor, 5 = excellent" } },
            { "FbImprove", new[] { "Ce ai îmbunătăți?", "Что бы вы улучшили?", "What would you improve?" } },
            { "FbMissing", new[] { "Ce îți lipsește?", "Чего не хватает?", "What is missing?" } },
            { "FbRecommend", new[] { "Ai recomanda aplicația?", "Порекомендовали бы приложение?", "Would you recommend the app?" } },
            { "FbRecommended", new[] { "Am recomandat-o deja cuiva", "Я уже рекомендовал(а) его кому-то", "I have already recommended it to someone" } },
            { "FbEmail", new[] { "E-mail (opțional, dacă vrei un răspuns)", "E-mail (необязательно, если хотите ответ)", "Email (optional, if you want a reply)" } },
            { "FbSend", new[] { "Trimite părerea", "Отправить отзыв", "Send feedback" } },
            { "FbNo", new[] { "Nu mă mai întreba", "Больше не спрашивать", "Don't ask again" } }
        };
    }
}
