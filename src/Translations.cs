/*
 * Resolves display text for the add-on. Keys carrying its own prefix are answered from built-in
 * per-language string arrays, and any other key is handed to the game's Localization instance when
 * one exists. Text is the single entry point: it strips the prefix and asks Table for the
 * dictionary of the currently selected language. Table builds that dictionary by pairing the Keys
 * array with one language's array position by position, filling gaps from English. It keeps the
 * result in two static fields until the selected language changes. Keys and every array in
 * Languages therefore share one fixed order, so adding or moving a key means editing every
 * language at the same position.
 */
using System;
using System.Collections.Generic;

namespace JALVATOR.StationUpgrade
{
    /// <summary>
    /// Needs no instance and no setup call, because the first prefixed lookup builds the cache on
    /// demand. Static field initializers run before any member of the class is used, which is why
    /// Table can read Keys and Languages even though they are declared below it.
    /// </summary>
    internal static class Translations
    {
        /// <summary>
        /// Marks the add-on's own keys. Its 13 characters are cut off before the lookup, so
        /// "$jalvator_su_free" is looked up as "free".
        /// </summary>
        private const string Prefix = "$jalvator_su_";

        /// <summary>
        /// Holds the language name the cached table was built for: either what GetSelectedLanguage
        /// returned or the literal "English" used when no Localization instance exists. Table
        /// compares it with the current selection on every call, and a mismatch triggers a full
        /// rebuild. It stays null until the first build.
        /// </summary>
        private static string _language;
        /// <summary>
        /// Holds the cached short-key-to-text dictionary for _language. Only one language is kept
        /// at a time, so switching German, then French, then German again builds the table three
        /// times rather than reusing the first German one.
        /// </summary>
        private static Dictionary<string, string> _table;

        /// <summary>
        /// Returns text for a key but never formats it, so entries containing {0} or {1} come back
        /// with the placeholders intact for the caller to fill. A prefixed key whose remainder is
        /// not in Keys, such as "$jalvator_su_unknown", is returned whole, prefix included, and is
        /// not passed on to the game's Localization. A null key skips the prefix branch, and if no
        /// Localization instance exists it comes back as null.
        /// </summary>
        internal static string Text(string key)
        {
            // The null test has to come first, because calling StartsWith on a null reference
            // would throw. StartsWith here is the single-argument overload, which compares using
            // the current culture rather than ordinally. Only keys that pass this test ever touch
            // the built-in table.
            if (key != null && key.StartsWith(Prefix))
            {
                // Example: "$jalvator_su_free" becomes "free", which is Keys index 10, giving
                // "Kostenlos" in German and "Free" in English or any unlisted language.
                return Table().TryGetValue(key.Substring(Prefix.Length), out string text) ? text : key;
            }

            // Every key without the prefix ends up here. When the game's Localization instance
            // does not exist yet, for example early in loading, the key is returned unchanged, so
            // callers still get a visible string instead of a null dereference. Otherwise the
            // result of Localize is returned as it stands, with no fallback to the built-in
            // arrays.
            return Localization.instance == null ? key : Localization.instance.Localize(key);
        }

        /// <summary>
        /// Returns the dictionary for the currently selected language, building it only when none
        /// exists yet or the selection has changed since the last build. Each call queries the
        /// selected language once, so a language switch in the game takes effect on the next
        /// prefixed Text call without any notification or reset call.
        /// </summary>
        private static Dictionary<string, string> Table()
        {
            // With no Localization instance the table is built for English. That table is cached
            // under "English" and replaced as soon as a later call sees a different selected
            // language.
            string language = Localization.instance != null ? Localization.instance.GetSelectedLanguage() : "English";
            // The null check covers the first call, when no table exists yet. The string
            // comparison is ordinal and case-sensitive, so names that differ only in case count as
            // a change and cause a rebuild.
            if (_table != null && language == _language)
            {
                // This is the cache hit. Every caller gets the same dictionary instance, so any
                // change one caller made to it would be seen by all later lookups until the next
                // rebuild.
                return _table;
            }

            // The language is recorded before the dictionary is filled. The next call compares
            // against it to decide whether this build can be reused.
            _language = language;
            // The English array is fetched unconditionally because it serves two roles: it is the
            // whole array for an unlisted language, and it is the per-entry fallback in the loop
            // below. It has to hold at least as many entries as Keys, otherwise the fallback read
            // would go out of range whenever a translation is short.
            string[] english = Languages["English"];
            // The lookup uses the dictionary's default ordinal, case-sensitive comparer, so the
            // selected name must match a Languages key exactly, as in "Portuguese_Brazilian". Any
            // other spelling falls through to English.
            if (!Languages.TryGetValue(language, out string[] strings))
            {
                // strings then refers to the English array itself, so the fallback branch in the
                // loop is never taken and each key maps straight to its English entry.
                strings = english; // an unlisted language's text: English down the line
            }

            // Each rebuild creates a new dictionary and drops the previous one rather than
            // clearing it. A reference a caller obtained earlier therefore keeps the old
            // language's texts.
            _table = new Dictionary<string, string>();
            // Keys drives the loop, so language entries past Keys.Length are never read. The
            // result gets one entry per distinct key, and a repeated key would keep the value from
            // its later position because the indexer overwrites.
            for (int index = 0; index < Keys.Length; index++)
            {
                // This is the per-entry fallback. If a language array stopped after 20 entries,
                // indices 0 to 19 would come from it and index 20, "buildnote", from English,
                // giving "Made in the station's window ({0}): click its level star". Matching is
                // by position only, so a translation inserted or dropped in the middle of an array
                // shifts every later text onto the wrong key instead of falling back.
                _table[Keys[index]] = index < strings.Length ? strings[index] : english[index];
            }

            // Returns the newly built table. Later calls receive the same instance from the cache
            // branch for as long as the selection stays the same.
            return _table;
        }

        /// <summary>
        /// Lists the short keys in the order every language array follows: index i here pairs with
        /// index i in each array of Languages. A prefixed name maps to one of these once the prefix
        /// is cut, so "$jalvator_su_tipback" becomes "tipback", which is index 19 and gives "Click
        /// to go back to crafting" in English. A new key belongs at the end, with its English text
        /// appended to the English array. Other languages may leave it out and inherit the English
        /// text.
        /// </summary>
        private static readonly string[] Keys =
        {
            "upgraded", "failed",
            "levelword",
            "installed", "upgrade", "short", "needstation", "none",
            "notice", "noticehint", "free", "pending",
            "title", "back", "startip",
            "remove", "removed", "removefailed", "attached",
            "tipback", "buildnote",
        };

        // One language per line, in the order above. English is every line's fallback.
        private static readonly Dictionary<string, string[]> Languages = new Dictionary<string, string[]>
        {
            ["English"] = new[] {
                "{0} upgraded: {1}", "Upgrade failed - materials returned",
                "Level", "Installed", "Upgrade", "Not enough materials", "Needs {0} nearby",
                "No upgrades yet: they unlock as you discover their materials",
                "Can be upgraded!", "Open it and click the level star", "Free", "Waiting...",
                "Station upgrades", "Back", "Click to open the station's upgrades",
                "Remove", "{0}: {1} removed", "Could not remove the upgrade", "Built next to it",
                "Click to go back to crafting", "Made in the station's window ({0}): click its level star"
            },
            ["Russian"] = new[] {
                "{0} улучшен: {1}", "Улучшение не удалось - материалы возвращены",
                "Уровень", "Установлено", "Улучшить", "Не хватает материалов", "Нужен {0} рядом",
                "Улучшений пока нет: они откроются, когда вы найдёте их материалы",
                "Можно улучшить!", "Откройте и нажмите на звезду уровня", "Бесплатно", "Ожидание...",
                "Улучшения станка", "Назад", "Нажмите, чтобы открыть улучшения станка",
                "Убрать", "{0}: {1} убрано", "Не удалось убрать улучшение", "Пристройка рядом",
                "Нажмите, чтобы вернуться к созданию", "Делается в окне станции ({0}): нажмите на её звезду уровня"
            },
            ["Ukrainian"] = new[] {
                "{0} покращено: {1}", "Покращення не вдалося - матеріали повернуто",
                "Рівень", "Встановлено", "Покращити", "Не вистачає матеріалів", "Потрібен {0} поруч",
                "Покращень поки немає: вони відкриються, коли ви знайдете їхні матеріали",
                "Можна покращити!", "Відкрийте та натисніть на зірку рівня", "Безкоштовно", "Очікування...",
                "Покращення станка", "Назад", "Натисніть, щоб відкрити покращення станка",
                "Прибрати", "{0}: {1} прибрано", "Не вдалося прибрати покращення", "Прибудова поруч",
                "Натисніть, щоб повернутися до створення", "Робиться у вікні станції ({0}): натисніть на її зірку рівня"
            },
            ["German"] = new[] {
                "{0} verbessert: {1}", "Verbesserung fehlgeschlagen - Materialien zurückgegeben",
                "Stufe", "Installiert", "Verbessern", "Nicht genug Materialien", "Benötigt {0} in der Nähe",
                "Noch keine Verbesserungen: Sie werden freigeschaltet, sobald du ihre Materialien entdeckst",
                "Kann verbessert werden!", "Öffne sie und klicke auf den Stufenstern", "Kostenlos", "Warte...",
                "Stationsverbesserungen", "Zurück", "Klicken, um die Verbesserungen der Station zu öffnen",
                "Entfernen", "{0}: {1} entfernt", "Verbesserung konnte nicht entfernt werden", "Daneben gebaut",
                "Klicken, um zum Herstellen zurückzukehren", "Wird im Fenster der Station gebaut ({0}): auf ihren Stufenstern klicken"
            },
            ["French"] = new[] {
                "{0} amélioré : {1}", "Échec de l'amélioration - matériaux rendus",
                "Niveau", "Installée", "Améliorer", "Matériaux insuffisants", "Nécessite {0} à proximité",
                "Aucune amélioration pour l'instant : elles se débloquent quand vous découvrez leurs matériaux",
                "Peut être amélioré !", "Ouvrez-le et cliquez sur l'étoile de niveau", "Gratuit", "En attente...",
                "Améliorations de la station", "Retour", "Cliquez pour ouvrir les améliorations de la station",
                "Retirer", "{0} : {1} retiré", "Impossible de retirer l'amélioration", "Construit à côté",
                "Cliquez pour revenir à la fabrication", "Se fait dans la fenêtre de la station ({0}) : cliquez sur son étoile de niveau"
            },
            ["Spanish"] = new[] {
                "{0} mejorado: {1}", "Mejora fallida - materiales devueltos",
                "Nivel", "Instalada", "Mejorar", "Materiales insuficientes", "Requiere {0} cerca",
                "Aún no hay mejoras: se desbloquean al descubrir sus materiales",
                "¡Se puede mejorar!", "Ábrelo y haz clic en la estrella de nivel", "Gratis", "Esperando...",
                "Mejoras de la estación", "Volver", "Haz clic para abrir las mejoras de la estación",
                "Quitar", "{0}: se quitó {1}", "No se pudo quitar la mejora", "Construido al lado",
                "Haz clic para volver a la fabricación", "Se hace en la ventana de la estación ({0}): haz clic en su estrella de nivel"
            },
            ["Italian"] = new[] {
                "{0} migliorato: {1}", "Miglioramento fallito - materiali restituiti",
                "Livello", "Installato", "Migliora", "Materiali insufficienti", "Serve {0} nelle vicinanze",
                "Ancora nessun miglioramento: si sbloccano quando scopri i loro materiali",
                "Si può migliorare!", "Aprilo e clicca sulla stella del livello", "Gratis", "In attesa...",
                "Miglioramenti della stazione", "Indietro", "Clicca per aprire i miglioramenti della stazione",
                "Rimuovi", "{0}: {1} rimosso", "Impossibile rimuovere il miglioramento", "Costruito accanto",
                "Clicca per tornare alla creazione", "Si fa nella finestra della stazione ({0}): clicca sulla sua stella del livello"
            },
            ["Portuguese_Brazilian"] = new[] {
                "{0} melhorado: {1}", "A melhoria falhou - materiais devolvidos",
                "Nível", "Instalada", "Melhorar", "Materiais insuficientes", "Requer {0} por perto",
                "Nenhuma melhoria ainda: elas são liberadas quando você descobre seus materiais",
                "Pode ser melhorado!", "Abra e clique na estrela de nível", "Grátis", "Aguardando...",
                "Melhorias da estação", "Voltar", "Clique para abrir as melhorias da estação",
                "Remover", "{0}: {1} removido", "Não foi possível remover a melhoria", "Construído ao lado",
                "Clique para voltar à fabricação", "Feito na janela da estação ({0}): clique na estrela de nível dela"
            },
            ["Portuguese_European"] = new[] {
                "{0} melhorado: {1}", "A melhoria falhou - materiais devolvidos",
                "Nível", "Instalada", "Melhorar", "Materiais insuficientes", "Requer {0} por perto",
                "Ainda não há melhorias: são desbloqueadas quando descobres os seus materiais",
                "Pode ser melhorado!", "Abre-o e clica na estrela de nível", "Grátis", "A aguardar...",
                "Melhorias da estação", "Voltar", "Clica para abrir as melhorias da estação",
                "Remover", "{0}: {1} removido", "Não foi possível remover a melhoria", "Construído ao lado",
                "Clica para voltar ao fabrico", "Feito na janela da estação ({0}): clique na estrela de nível dela"
            },
            ["Polish"] = new[] {
                "Ulepszono {0}: {1}", "Ulepszenie nieudane - materiały zwrócone",
                "Poziom", "Zainstalowane", "Ulepsz", "Za mało materiałów", "Wymaga {0} w pobliżu",
                "Brak ulepszeń: odblokują się, gdy odkryjesz ich materiały",
                "Można ulepszyć!", "Otwórz i kliknij gwiazdkę poziomu", "Za darmo", "Oczekiwanie...",
                "Ulepszenia stanowiska", "Wróć", "Kliknij, aby otworzyć ulepszenia stanowiska",
                "Usuń", "{0}: usunięto {1}", "Nie udało się usunąć ulepszenia", "Zbudowane obok",
                "Kliknij, aby wrócić do wytwarzania", "Robi się w oknie stacji ({0}): kliknij jej gwiazdkę poziomu"
            },
            ["Czech"] = new[] {
                "{0}: vylepšeno o {1}", "Vylepšení selhalo - materiál vrácen",
                "Úroveň", "Nainstalováno", "Vylepšit", "Nedostatek materiálu", "Vyžaduje {0} poblíž",
                "Zatím žádná vylepšení: odemknou se, až objevíte jejich materiály",
                "Lze vylepšit!", "Otevřete a klikněte na hvězdu úrovně", "Zdarma", "Čekání...",
                "Vylepšení stanice", "Zpět", "Kliknutím otevřete vylepšení stanice", "Odebrat",
                "{0}: odebráno {1}", "Vylepšení nelze odebrat", "Postaveno vedle",
                "Kliknutím se vrátíte k výrobě", "Dělá se v okně stanice ({0}): klikněte na její hvězdu úrovně"
            },
            ["Slovak"] = new[] {
                "{0}: vylepšené o {1}", "Vylepšenie zlyhalo - materiál vrátený",
                "Úroveň", "Nainštalované", "Vylepšiť", "Nedostatok materiálu", "Vyžaduje {0} nablízku",
                "Zatiaľ žiadne vylepšenia: odomknú sa, keď objavíte ich materiály", "Dá sa vylepšiť!",
                "Otvorte a kliknite na hviezdu úrovne", "Zadarmo", "Čakanie...", "Vylepšenia stanice",
                "Späť", "Kliknutím otvoríte vylepšenia stanice", "Odobrať", "{0}: odobrané {1}",
                "Vylepšenie sa nepodarilo odobrať", "Postavené vedľa", "Kliknutím sa vrátite k výrobe",
                "Robí sa v okne stanice ({0}): kliknite na jej hviezdu úrovne"
            },
            ["Hungarian"] = new[] {
                "{0} fejlesztve: {1}", "A fejlesztés nem sikerült - anyagok visszaadva",
                "Szint", "Telepítve", "Fejlesztés", "Nincs elég anyag", "Kell: {0} a közelben",
                "Még nincs fejlesztés: akkor nyílnak meg, amikor felfedezed az anyagaikat",
                "Fejleszthető!", "Nyisd meg, és kattints a szint csillagára", "Ingyenes", "Várakozás...",
                "Állomás fejlesztései", "Vissza", "Kattints az állomás fejlesztéseinek megnyitásához",
                "Eltávolítás", "{0}: {1} eltávolítva", "A fejlesztést nem sikerült eltávolítani", "Mellé építve",
                "Kattints a készítéshez való visszatéréshez", "Az állomás ablakában készül ({0}): kattints a szint csillagára"
            },
            ["Dutch"] = new[] {
                "{0} verbeterd: {1}", "Verbeteren mislukt - materialen teruggegeven",
                "Niveau", "Geïnstalleerd", "Verbeteren", "Niet genoeg materialen", "Vereist {0} in de buurt",
                "Nog geen verbeteringen: ze worden ontgrendeld zodra je hun materialen ontdekt",
                "Kan verbeterd worden!", "Open het en klik op de niveauster", "Gratis", "Wachten...",
                "Verbeteringen van station", "Terug", "Klik om de verbeteringen van het station te openen",
                "Verwijderen", "{0}: {1} verwijderd", "Kon de verbetering niet verwijderen", "Ernaast gebouwd",
                "Klik om terug te gaan naar maken", "Wordt gemaakt in het venster van het station ({0}): klik op de niveauster"
            },
            ["Swedish"] = new[] {
                "{0} uppgraderad: {1}", "Uppgraderingen misslyckades - material återlämnat",
                "Nivå", "Installerad", "Uppgradera", "Inte tillräckligt med material", "Kräver {0} i närheten",
                "Inga uppgraderingar än: de låses upp när du upptäcker deras material",
                "Kan uppgraderas!", "Öppna den och klicka på nivåstjärnan", "Gratis", "Väntar...",
                "Stationsuppgraderingar", "Tillbaka", "Klicka för att öppna stationens uppgraderingar",
                "Ta bort", "{0}: {1} borttagen", "Kunde inte ta bort uppgraderingen", "Byggd bredvid",
                "Klicka för att gå tillbaka till tillverkning", "Görs i stationens fönster ({0}): klicka på dess nivåstjärna"
            },
            ["Norwegian"] = new[] {
                "{0} oppgradert: {1}", "Oppgradering mislyktes - materialer returnert",
                "Nivå", "Installert", "Oppgrader", "Ikke nok materialer", "Krever {0} i nærheten",
                "Ingen oppgraderinger ennå: de låses opp når du oppdager materialene deres",
                "Kan oppgraderes!", "Åpne den og klikk på nivåstjernen", "Gratis", "Venter...",
                "Stasjonsoppgraderinger", "Tilbake", "Klikk for å åpne stasjonens oppgraderinger",
                "Fjern", "{0}: {1} fjernet", "Kunne ikke fjerne oppgraderingen", "Bygget ved siden av",
                "Klikk for å gå tilbake til håndverk", "Lages i stasjonens vindu ({0}): klikk på nivåstjernen"
            },
            ["Danish"] = new[] {
                "{0} opgraderet: {1}", "Opgradering mislykkedes - materialer returneret",
                "Niveau", "Installeret", "Opgradér", "Ikke nok materialer", "Kræver {0} i nærheden",
                "Ingen opgraderinger endnu: de låses op, når du opdager deres materialer",
                "Kan opgraderes!", "Åbn den og klik på niveaustjernen", "Gratis", "Venter...",
                "Stationsopgraderinger", "Tilbage", "Klik for at åbne stationens opgraderinger",
                "Fjern", "{0}: {1} fjernet", "Kunne ikke fjerne opgraderingen", "Bygget ved siden af",
                "Klik for at gå tilbage til fremstilling", "Laves i stationens vindue ({0}): klik på niveaustjernen"
            },
            ["Finnish"] = new[] {
                "{0} päivitetty: {1}", "Päivitys epäonnistui - materiaalit palautettu",
                "Taso", "Asennettu", "Päivitä", "Materiaalit eivät riitä", "Vaatii lähelle: {0}",
                "Ei vielä päivityksiä: ne avautuvat, kun löydät niiden materiaalit", "Voidaan päivittää!",
                "Avaa se ja napsauta tason tähteä", "Ilmainen", "Odotetaan...", "Aseman päivitykset",
                "Takaisin", "Napsauta avataksesi aseman päivitykset", "Poista", "{0}: {1} poistettu",
                "Päivitystä ei voitu poistaa", "Rakennettu viereen", "Napsauta palataksesi valmistukseen",
                "Tehdään aseman ikkunassa ({0}): napsauta sen tasotähteä"
            },
            ["Icelandic"] = new[] {
                "{0} uppfært: {1}", "Uppfærsla mistókst - efni skilað",
                "Stig", "Uppsett", "Uppfæra", "Ekki nóg efni", "Þarf {0} nálægt",
                "Engar uppfærslur enn: þær opnast þegar þú finnur efnin í þær",
                "Hægt að uppfæra!", "Opnaðu og smelltu á stigsstjörnuna", "Ókeypis", "Bíð...",
                "Uppfærslur stöðvar", "Til baka", "Smelltu til að opna uppfærslur stöðvarinnar",
                "Fjarlægja", "{0}: {1} fjarlægt", "Ekki tókst að fjarlægja uppfærsluna", "Byggt við hliðina",
                "Smelltu til að fara aftur í smíði", "Gert í glugga stöðvarinnar ({0}): smelltu á stigsstjörnuna"
            },
            ["Turkish"] = new[] {
                "{0} yükseltildi: {1}", "Yükseltme başarısız - malzemeler iade edildi",
                "Seviye", "Kurulu", "Yükselt", "Yeterli malzeme yok", "Yakında {0} gerekli",
                "Henüz yükseltme yok: malzemelerini keşfettikçe açılırlar",
                "Yükseltilebilir!", "Aç ve seviye yıldızına tıkla", "Ücretsiz", "Bekleniyor...",
                "İstasyon yükseltmeleri", "Geri", "İstasyonun yükseltmelerini açmak için tıkla",
                "Kaldır", "{0}: {1} kaldırıldı", "Yükseltme kaldırılamadı", "Yanına inşa edilmiş",
                "Üretime dönmek için tıkla", "İstasyonun penceresinde yapılır ({0}): seviye yıldızına tıklayın"
            },
            ["Romanian"] = new[] {
                "{0} îmbunătățit: {1}", "Îmbunătățirea a eșuat - materiale returnate",
                "Nivel", "Instalată", "Îmbunătățește", "Materiale insuficiente", "Necesită {0} în apropiere",
                "Încă nu există îmbunătățiri: se deblochează când le descoperi materialele",
                "Poate fi îmbunătățit!", "Deschide-l și apasă pe steaua de nivel", "Gratuit", "Se așteaptă...",
                "Îmbunătățirile stației", "Înapoi", "Apasă pentru a deschide îmbunătățirile stației",
                "Elimină", "{0}: {1} eliminat", "Îmbunătățirea nu a putut fi eliminată", "Construit alături",
                "Apasă pentru a reveni la meșteșugărit", "Se face în fereastra stației ({0}): faceți clic pe steaua de nivel"
            },
            ["Bulgarian"] = new[] {
                "{0} подобрен: {1}", "Подобрението не успя - материалите са върнати",
                "Ниво", "Инсталирано", "Подобри", "Няма достатъчно материали", "Нужен е {0} наблизо",
                "Още няма подобрения: отключват се, когато откриете материалите им", "Може да се подобри!",
                "Отворете и натиснете звездата на нивото", "Безплатно", "Изчакване...",
                "Подобрения на станцията", "Назад", "Натиснете, за да отворите подобренията на станцията",
                "Премахни", "{0}: {1} премахнато", "Подобрението не можа да бъде премахнато",
                "Построено до него", "Натиснете, за да се върнете към изработването",
                "Прави се в прозореца на станцията ({0}): щракнете върху звездата на нивото"
            },
            ["Macedonian"] = new[] {
                "{0} подобрен: {1}", "Подобрувањето не успеа - материјалите се вратени",
                "Ниво", "Инсталирано", "Подобри", "Нема доволно материјали", "Потребен е {0} во близина",
                "Сè уште нема подобрувања: се отклучуваат кога ќе ги откриете нивните материјали", "Може да се подобри!",
                "Отворете и кликнете на ѕвездата на нивото", "Бесплатно", "Се чека...",
                "Подобрувања на станицата", "Назад", "Кликнете за да ги отворите подобрувањата на станицата",
                "Отстрани", "{0}: {1} отстрането", "Подобрувањето не може да се отстрани",
                "Изградено до него", "Кликнете за да се вратите на изработката",
                "Се прави во прозорецот на станицата ({0}): кликнете на ѕвездата на нивото"
            },
            ["Serbian"] = new[] {
                "{0} unapređen: {1}", "Unapređenje nije uspelo - materijali vraćeni",
                "Nivo", "Instalirano", "Unapredi", "Nema dovoljno materijala", "Potreban je {0} u blizini",
                "Još nema unapređenja: otključavaju se kada otkrijete njihove materijale", "Može da se unapredi!",
                "Otvorite i kliknite na zvezdu nivoa", "Besplatno", "Čekanje...",
                "Unapređenja stanice", "Nazad", "Kliknite da otvorite unapređenja stanice",
                "Ukloni", "{0}: {1} uklonjeno", "Unapređenje nije moguće ukloniti", "Izgrađeno pored",
                "Kliknite da se vratite izradi", "Pravi se u prozoru stanice ({0}): kliknite na zvezdu nivoa"
            },
            ["Croatian"] = new[] {
                "{0} nadograđen: {1}", "Nadogradnja nije uspjela - materijali vraćeni",
                "Razina", "Ugrađeno", "Nadogradi", "Nema dovoljno materijala", "Potreban je {0} u blizini",
                "Još nema nadogradnji: otključavaju se kad otkrijete njihove materijale", "Može se nadograditi!",
                "Otvorite i kliknite na zvjezdicu razine", "Besplatno", "Čekanje...",
                "Nadogradnje stanice", "Natrag", "Kliknite za otvaranje nadogradnji stanice",
                "Ukloni", "{0}: {1} uklonjeno", "Nadogradnju nije moguće ukloniti", "Izgrađeno pokraj",
                "Kliknite za povratak na izradu", "Radi se u prozoru stanice ({0}): kliknite na zvjezdicu razine"
            },
            ["Lithuanian"] = new[] {
                "{0} patobulinta: {1}", "Patobulinti nepavyko - medžiagos grąžintos",
                "Lygis", "Įrengta", "Patobulinti", "Nepakanka medžiagų", "Reikia {0} netoliese",
                "Patobulinimų dar nėra: jie atsiras, kai atrasite jų medžiagas", "Galima patobulinti!",
                "Atidarykite ir spustelėkite lygio žvaigždę", "Nemokamai", "Laukiama...",
                "Stoties patobulinimai", "Atgal", "Spustelėkite, kad atidarytumėte stoties patobulinimus",
                "Pašalinti", "{0}: {1} pašalinta", "Nepavyko pašalinti patobulinimo", "Pastatyta šalia",
                "Spustelėkite, kad grįžtumėte prie gamybos", "Daroma stoties lange ({0}): spustelėkite lygio žvaigždę"
            },
            ["Latvian"] = new[] {
                "{0} uzlabots: {1}", "Uzlabošana neizdevās - materiāli atgriezti",
                "Līmenis", "Uzstādīts", "Uzlabot", "Nepietiek materiālu", "Nepieciešams {0} tuvumā",
                "Vēl nav uzlabojumu: tie atbloķējas, kad atklājat to materiālus", "Var uzlabot!",
                "Atveriet un noklikšķiniet uz līmeņa zvaigznes", "Bez maksas", "Gaida...",
                "Stacijas uzlabojumi", "Atpakaļ", "Noklikšķiniet, lai atvērtu stacijas uzlabojumus",
                "Noņemt", "{0}: {1} noņemts", "Neizdevās noņemt uzlabojumu", "Uzbūvēts blakus",
                "Noklikšķiniet, lai atgrieztos pie izgatavošanas", "Tiek veikts stacijas logā ({0}): noklikšķiniet uz līmeņa zvaigznes"
            },
            ["Greek"] = new[] {
                "{0} αναβαθμίστηκε: {1}", "Η αναβάθμιση απέτυχε - τα υλικά επιστράφηκαν",
                "Επίπεδο", "Εγκατεστημένο", "Αναβάθμιση", "Δεν υπάρχουν αρκετά υλικά", "Απαιτείται {0} κοντά",
                "Δεν υπάρχουν ακόμη αναβαθμίσεις: ξεκλειδώνονται όταν ανακαλύπτεις τα υλικά τους",
                "Μπορεί να αναβαθμιστεί!", "Άνοιξέ το και κάνε κλικ στο αστέρι επιπέδου", "Δωρεάν",
                "Αναμονή...", "Αναβαθμίσεις σταθμού", "Πίσω", "Κάνε κλικ για να ανοίξεις τις αναβαθμίσεις του σταθμού",
                "Αφαίρεση", "{0}: αφαιρέθηκε {1}", "Δεν ήταν δυνατή η αφαίρεση της αναβάθμισης", "Χτισμένο δίπλα",
                "Κάνε κλικ για επιστροφή στην κατασκευή", "Γίνεται στο παράθυρο του σταθμού ({0}): κάντε κλικ στο αστέρι επιπέδου"
            },
            ["Georgian"] = new[] {
                "{0} გაუმჯობესდა: {1}", "გაუმჯობესება ვერ მოხერხდა - მასალები დაბრუნდა",
                "დონე", "დაყენებულია", "გაუმჯობესება", "არ არის საკმარისი მასალა", "საჭიროა {0} ახლოს",
                "გაუმჯობესებები ჯერ არ არის: ისინი გაიხსნება, როცა მათ მასალებს აღმოაჩენთ",
                "შესაძლებელია გაუმჯობესება!", "გახსენით და დააწკაპუნეთ დონის ვარსკვლავზე", "უფასო",
                "ლოდინი...", "სადგურის გაუმჯობესებები", "უკან", "დააწკაპუნეთ სადგურის გაუმჯობესებების გასახსნელად",
                "მოხსნა", "{0}: {1} მოიხსნა", "გაუმჯობესების მოხსნა ვერ მოხერხდა", "გვერდით აშენებული",
                "დააწკაპუნეთ დამზადებაზე დასაბრუნებლად", "კეთდება სადგურის ფანჯარაში ({0}): დააჭირეთ დონის ვარსკვლავს"
            },
            ["Chinese"] = new[] {
                "{0} 已升级：{1}", "升级失败 - 材料已退还", "等级", "已安装", "升级", "材料不足", "附近需要{0}",
                "暂无升级：发现所需材料后即可解锁", "可以升级！", "打开它并点击等级星标", "免费", "等待中...",
                "制作站升级", "返回", "点击打开制作站的升级", "移除", "{0}：已移除{1}", "无法移除升级",
                "已建在旁边", "点击返回制作", "在工作站窗口中制作（{0}）：点击其等级星标"
            },
            ["Chinese_Trad"] = new[] {
                "{0} 已升級：{1}", "升級失敗 - 材料已退還", "等級", "已安裝", "升級", "材料不足", "附近需要{0}",
                "尚無升級：發現所需材料後即可解鎖", "可以升級！", "打開它並點擊等級星標", "免費", "等待中...",
                "製作站升級", "返回", "點擊打開製作站的升級", "移除", "{0}：已移除{1}", "無法移除升級",
                "已建在旁邊", "點擊返回製作", "在工作站視窗中製作（{0}）：點擊其等級星標"
            },
            ["Japanese"] = new[] {
                "{0}を強化しました：{1}", "強化に失敗しました - 素材を返却しました", "レベル", "設置済み",
                "強化", "素材が足りません", "近くに{0}が必要です", "まだ強化はありません：素材を発見すると解放されます",
                "強化できます！", "開いてレベルの星をクリック", "無料", "待機中...", "設備の強化", "戻る",
                "クリックして設備の強化を開く", "外す", "{0}：{1}を外しました", "強化を外せませんでした",
                "隣に建設済み", "クリックしてクラフトに戻る", "作業台の画面で行います（{0}）：レベルの星をクリック"
            },
            ["Korean"] = new[] {
                "{0} 업그레이드됨: {1}", "업그레이드 실패 - 재료가 반환되었습니다", "레벨", "설치됨",
                "업그레이드", "재료가 부족합니다", "근처에 {0} 필요", "아직 업그레이드가 없습니다: 재료를 발견하면 해금됩니다",
                "업그레이드 가능!", "열어서 레벨 별을 클릭하세요", "무료", "대기 중...", "작업장 업그레이드", "뒤로",
                "클릭하여 작업장 업그레이드 열기", "제거", "{0}: {1} 제거됨", "업그레이드를 제거할 수 없습니다",
                "옆에 건설됨", "클릭하여 제작으로 돌아가기", "작업대 창에서 합니다 ({0}): 레벨 별을 클릭하세요"
            },
            ["Hindi"] = new[] {
                "{0} उन्नत हुआ: {1}", "उन्नयन विफल - सामग्री लौटाई गई", "स्तर", "स्थापित",
                "उन्नत करें", "पर्याप्त सामग्री नहीं", "पास में {0} चाहिए", "अभी कोई उन्नयन नहीं: उनकी सामग्री खोजने पर वे खुलेंगे",
                "उन्नत किया जा सकता है!", "इसे खोलें और स्तर के तारे पर क्लिक करें", "मुफ़्त", "प्रतीक्षा...",
                "स्टेशन उन्नयन", "वापस", "स्टेशन के उन्नयन खोलने के लिए क्लिक करें", "हटाएँ", "{0}: {1} हटाया गया",
                "उन्नयन हटाया नहीं जा सका", "पास में बना है", "निर्माण पर लौटने के लिए क्लिक करें",
                "स्टेशन की विंडो में बनता है ({0}): उसके स्तर वाले तारे पर क्लिक करें"
            },
            ["Thai"] = new[] {
                "อัปเกรด{0}แล้ว: {1}", "อัปเกรดล้มเหลว - คืนวัสดุแล้ว", "ระดับ", "ติดตั้งแล้ว", "อัปเกรด",
                "วัสดุไม่พอ", "ต้องมี{0}ใกล้ๆ", "ยังไม่มีอัปเกรด: จะปลดล็อกเมื่อคุณค้นพบวัสดุของมัน",
                "อัปเกรดได้!", "เปิดแล้วคลิกดาวระดับ", "ฟรี", "กำลังรอ...", "อัปเกรดสถานี", "กลับ",
                "คลิกเพื่อเปิดอัปเกรดของสถานี", "ถอด", "{0}: ถอด{1}แล้ว", "ถอดอัปเกรดไม่ได้", "สร้างไว้ข้างๆ",
                "คลิกเพื่อกลับไปที่การสร้าง", "ทำในหน้าต่างของสถานี ({0}): คลิกดาวระดับ"
            },
        };
    }
}
