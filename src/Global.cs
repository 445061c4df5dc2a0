using UnityEngine;

/// <summary>
/// The game's shared state and texts. Every text array has one entry per language, in the order
/// of Select_Language: 0 ru, 1 en, 2 de, 3 es, 4 fr, 5 it.
/// </summary>
public class Global
{
    public static int Select_Language = 1;
    public static int typeGame = 0;
    /// 0 arcade (time limit), 1 logic (move limit).
    public static int select_arcadelogicgame = 0;
    public static int open_level = 1;
    public static int select_level = 0;
    public static int cat_life = 3;
    public static int cat_reaction = 0;
    public static int num_monet = 0;
    public static int score_all_game = 0;
    public static int num_score = 0;
    public static int star_level = 0;
    public static int cat_life_enemey = 0;
    public static bool music_onoff = true;
    public static bool star_send = false;
    public static GameObject match3game;

    /// Power-ups: 0 key, 1 yarn ball, 2 dynamite, 3 star.
    public static int[] item_game = new int[4];
    public static int[] num_star_level = new int[33];
    public static int[] num_score_level = new int[33];

    public static string[] dialog_help = { "Собери три кота в ряд!", "Match three cats in a row!", "Bilde eine Reihe aus drei Katzen!", "¡Junta tres gatos en fila!", "Aligne trois chats !", "Allinea tre gatti!" };
    public static string[] dialog_milk = { "Опусти молоко на ящик, пока не вышло время или ходы!", "Bring the milk down onto a box before the time or moves run out!", "Bring die Milch auf eine Kiste, bevor Zeit oder Züge ausgehen!", "¡Baja la leche a una caja antes de que se acaben el tiempo o los movimientos!", "Descends le lait sur une caisse avant la fin du temps ou des coups !", "Porta il latte su una cassa prima che finiscano tempo o mosse!" };
    public static string[] dialog_cat_kak = { "Как играть", "How to play", "So wird gespielt", "Cómo jugar", "Comment jouer", "Come si gioca" };
    public static string[] dialog_cat_saimon = { "Привет, я кот Саймон! Это время или ходы, что у тебя есть.", "Hi, I am Simon the cat! This is your clock or your move counter.", "Hallo, ich bin Kater Simon! Das ist deine Uhr oder dein Zugzähler.", "¡Hola, soy el gato Simón! Este es tu reloj o tu contador de movimientos.", "Salut, je suis Simon le chat ! Voici ton horloge ou ton compteur de coups.", "Ciao, sono il gatto Simon! Questo è il tuo orologio o il contatore delle mosse." };
    public static string[] dialog_cat_saimon2 = { "Когда они кончатся, ты потеряешь жизнь.", "When they run out, you lose a life.", "Wenn sie ablaufen, verlierst du ein Leben.", "Cuando se acaben, pierdes una vida.", "Quand ils s'épuisent, tu perds une vie.", "Quando finiscono, perdi una vita." };
    public static string[] dialog_cat_saimon3 = { "Это кот-враг. Победи его!", "This is the enemy cat. Beat him!", "Das ist die feindliche Katze. Besiege sie!", "Este es el gato enemigo. ¡Derrótalo!", "Voici le chat ennemi. Bats-le !", "Questo è il gatto nemico. Sconfiggilo!" };
    public static string[] dialog_cat_saimon4 = { "Столько котов нужно победить на уровне.", "This is how many cats you must beat in the level.", "So viele Katzen musst du im Level besiegen.", "Estos son los gatos que debes vencer en el nivel.", "Voici combien de chats tu dois battre dans le niveau.", "Questi sono i gatti da battere nel livello." };
    public static string[] dialog_cat_saimon5 = { "Меняй соседей местами и собирай три в ряд.", "Swap neighbours to make three in a row.", "Tausche Nachbarn, um drei in einer Reihe zu bilden.", "Intercambia vecinos para hacer tres en fila.", "Échange des voisins pour en aligner trois.", "Scambia i vicini per farne tre in fila." };
    public static string[] dialog_cat_saimon6 = { "Коты как у врага летят в него и отнимают жизни.", "Cats like the enemy fly at him and take his lives.", "Katzen wie der Feind fliegen auf ihn und nehmen ihm Leben.", "Los gatos como el enemigo vuelan hacia él y le quitan vidas.", "Les chats comme l'ennemi volent vers lui et lui prennent des vies.", "I gatti come il nemico volano verso di lui e gli tolgono vite." };
    public static string[] dialog_cat_saimon7 = { "Кнопки внизу - ключ, клубок, динамит и звезда.", "The buttons below are the key, yarn, dynamite and star.", "Unten sind Schlüssel, Wollknäuel, Dynamit und Stern.", "Abajo están la llave, el ovillo, la dinamita y la estrella.", "En bas : la clé, la pelote, la dynamite et l'étoile.", "In basso: chiave, gomitolo, dinamite e stella." };
    public static string[] dialog_cat_saimon8 = { "Здесь твои очки.", "Here is your score.", "Hier sind deine Punkte.", "Aquí está tu puntuación.", "Voici ton score.", "Ecco il tuo punteggio." };
    public static string[] dialog_cat_saimon9 = { "Готов? Вперёд!", "Ready? Let's go!", "Bereit? Los geht's!", "¿Listo? ¡Vamos!", "Prêt ? C'est parti !", "Pronto? Si parte!" };
    public static string[] dialog_cat_shop = { "Магазин", "Shop", "Laden", "Tienda", "Boutique", "Negozio" };
    public static string[] dialog_shop1 = { "Реакция кота: больше времени", "Cat reaction: more time", "Katzenreaktion: mehr Zeit", "Reacción del gato: más tiempo", "Réaction du chat : plus de temps", "Reazione del gatto: più tempo" };
    public static string[] dialog_shop1s = { "Реакция кота: больше ходов", "Cat reaction: more moves", "Katzenreaktion: mehr Züge", "Reacción del gato: más movimientos", "Réaction du chat : plus de coups", "Reazione del gatto: più mosse" };
    public static string[] dialog_shop2 = { "Ещё одна жизнь", "An extra life", "Ein extra Leben", "Una vida extra", "Une vie de plus", "Una vita in più" };
    public static string[] dialog_shop3 = { "Ключ: открывает все клетки", "Key: opens every cage", "Schlüssel: öffnet alle Käfige", "Llave: abre todas las jaulas", "Clé : ouvre toutes les cages", "Chiave: apre tutte le gabbie" };
    public static string[] dialog_shop4 = { "Динамит: взрывает клетки и ящики", "Dynamite: blows up cages and boxes", "Dynamit: sprengt Käfige und Kisten", "Dinamita: vuela jaulas y cajas", "Dynamite : fait sauter cages et caisses", "Dinamite: fa saltare gabbie e casse" };
    public static string[] dialog_shop5 = { "Звезда: убирает кота и соседей", "Star: clears a cat and its neighbours", "Stern: entfernt eine Katze und ihre Nachbarn", "Estrella: quita un gato y sus vecinos", "Étoile : enlève un chat et ses voisins", "Stella: toglie un gatto e i vicini" };
    public static string[] dialog_shop6 = { "Клубок: убирает одного кота", "Yarn ball: clears one cat", "Wollknäuel: entfernt eine Katze", "Ovillo: quita un gato", "Pelote : enlève un chat", "Gomitolo: toglie un gatto" };
    public static string[] dialog_victory = { "Победа!", "Victory!", "Sieg!", "¡Victoria!", "Victoire !", "Vittoria!" };
    public static string[] dialog_record = { "Рекорд", "Record", "Rekord", "Récord", "Record", "Record" };
    public static string[] dialog_new_record = { "Новый рекорд!", "New record!", "Neuer Rekord!", "¡Nuevo récord!", "Nouveau record !", "Nuovo record!" };
    public static string[] dialog_level = { "Уровень {0}", "Level {0}", "Level {0}", "Nivel {0}", "Niveau {0}", "Livello {0}" };
    public static string[] dialog_defeat = { "Поражение", "Defeat", "Niederlage", "Derrota", "Défaite", "Sconfitta" };
    public static string[] dialog_logic = { "Логика", "Logic", "Logik", "Lógica", "Logique", "Logica" };
    public static string[] dialog_arcade = { "Аркада", "Arcade", "Arcade", "Arcade", "Arcade", "Arcade" };
    public static string[] dialog_play = { "Играть", "Play", "Spielen", "Jugar", "Jouer", "Gioca" };
    public static string[] dialog_podarok = { "Подарок от друга!", "A gift from a friend!", "Ein Geschenk von einem Freund!", "¡Un regalo de un amigo!", "Un cadeau d'un ami !", "Un regalo da un amico!" };
    public static string[] dialog_priz = { "Твой приз", "Your prize", "Dein Preis", "Tu premio", "Ton prix", "Il tuo premio" };
    public static string[] dialog_milk_txt = { "Молоко", "Milk", "Milch", "Leche", "Lait", "Latte" };

    public static string[] name_cat0 = { "Барсик", "Мурзик", "Васька", "Пушок", "Рыжик" };
    public static string[] name_cat1 = { "Tom", "Felix", "Oscar", "Tiger", "Smokey" };
}
