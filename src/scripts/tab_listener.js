// Открывает в новой вкладке ссылку, переданную встроенной страницей отчетов.
window.addEventListener('message', function (event) {
    if (event.data && event.data.url) {
        window.open(event.data.url, '_blank');
    }
});
