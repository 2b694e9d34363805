// Public pages: cart, colour switch and quick view (the HTML built by the controllers calls these).
function post(url, data) {
    return fetch(url, { method: 'POST', body: new URLSearchParams(data), credentials: 'same-origin' })
        .then(function (r) { if (!r.ok) throw new Error(url + ': ' + r.status); return r.json(); });
}

function CartCount() {
    post('/Cart/View_Cart_Express', {}).then(function (j) {
        document.getElementById('cart_count').textContent = j.b;
    });
}

function AddToCart(id) {
    var sl = document.getElementById('txt_soluong');
    post('/Cart/AddToCart', { ID: id, So_Luong: sl ? sl.value : 1 }).then(CartCount);
    return false;
}

function UpdateQuantity(id, value) {
    post('/Cart/UpdateQuantity', { ID: id, So_Luong: value }).then(function () { location.reload(); });
    return false;
}

function RemoveFromCart(id) {
    post('/Cart/RemoveFromCart', { id: id }).then(function () { location.reload(); });
    return false;
}

function EmptyCart() {
    post('/Cart/Empty', {}).then(function () { location.reload(); });
}

function Load_ViewCL(id) {
    post('/Manager_San_Pham/View_Color', { ID: id }).then(function (j) {
        document.querySelector('#view_color, .left_quickview_modal').innerHTML = j.html;
    });
    return false;
}

function QuickView(id) {
    post('/Manager_San_Pham/Detail_Products', { id: id }).then(function (j) {
        document.getElementById('quickview').innerHTML = j.html;
    });
}

CartCount();
